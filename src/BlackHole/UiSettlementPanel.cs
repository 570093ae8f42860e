/*
 * Adds a UiSettlementMediator on Awake and handles the panel's button clicks.
 */
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiSettlementPanel : UiPanel
    {
        private UiSettlementMediator _mediator;
        public override void Awake()
        {
            base.Awake();
            _mediator = gameObject.AddComponent<UiSettlementMediator>();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            // Continue closes this panel, shows the menu panel and shows the ad held in jixuyouxi;
            // Share only writes a debug log.
            if (btn.name == "Btn_Continue")
            {
                CloseImmediate(false);
                PanelRoot.WinPanel.GetChildPanel("UiMenuPanel").Show();
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.jixuyouxi);
            }
            if (btn.name == "Btn_Share")
            {
                Log.Debug("分享奖励翻倍");
            }
        }
    }
}
