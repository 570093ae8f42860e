/*
 * Level-up popup that shows the badge before and after a level gain, together with the two levels'
 * badge texts, and hides on its close button. UiMenuMediator.AddExp calls UpdateUpLevelInfo with
 * the new level.
 */
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiUpLevelPanel : UiPanel
    {
        public Text LabLevel;
        public Text LabCurLevel;
        public Text LabNextLevel;

        public override void Awake()
        {
            base.Awake();

            LabLevel = (Text)UIComponents["Lab_Level"];
            LabCurLevel = (Text)UIComponents["Lab_CurLevel"];
            LabNextLevel = (Text)UIComponents["Lab_NextLevel"];
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_X")
            {
                Hide();
            }
        }

        public void UpdateUpLevelInfo(int level)
        {
            Show();
            // The panel is shown first, so for levels above 21 it appears with whatever it last
            // displayed.
            if (level > 21)
            {
                return;
            }

            // The old badge uses level - 1, so reaching level 7 shows tier 2 with 3 stars next to
            // tier 3 with 1 star.
            SetDuanweiAndXing(transform.GetChildByName("Obj_Bedge1"), level - 1);
            SetDuanweiAndXing(transform.GetChildByName("Obj_Bedge2"), level);

            LabLevel.text = "Lv." + level;
            // Both levels need a UserLevelConfig row, with column 2 holding the badge text.
            LabCurLevel.text = ConfigMgr.UserLevelConfig[(level - 1).ToString()][2];
            LabNextLevel.text = ConfigMgr.UserLevelConfig[level.ToString()][2];
        }

        public void SetDuanweiAndXing(Transform trParent, int level)
        {
            int duanweiIndex;
            int xingIndex;
            // Same tier and star mapping as the UiMenuPanel badge, but the tier is not recorded.
            if (level <= 6)
            {
                duanweiIndex = (level - 1) / 3 + 1;
                xingIndex = (level - 1) % 3 + 1;
            }
            else
            {
                duanweiIndex = (level - 6 - 1) / 5 + 3;
                xingIndex = (level - 6 - 1) % 5 + 1;
            }

            trParent.HideAllChild();
            Transform trDuanWei = trParent.Find(duanweiIndex.ToString());
            if (trDuanWei == null)
            {
                return;
            }
            trDuanWei.gameObject.SetActive(true);
            trDuanWei.HideAllChild();
            for (int i = 0; i < xingIndex; i++)
            {
                trDuanWei.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
