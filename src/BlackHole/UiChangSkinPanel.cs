/*
 * Lets the player pick a hole skin from a centring scroll list whose children are named by skin
 * number, and saves the pick under the CurSkin preference. Awake centres the saved skin and marks
 * it with its check image. Start wires the stop-scroll callback, which moves the check, shows the
 * grey overlay over a blacked-out item and refreshes the tips child panel. Show re-runs UnLockSkin
 * over every item, so each locked item's HoleColorImage is black before the callback reads that
 * colour. The confirm button re-checks the centred item and saves and closes through
 * UiMenuMediator only when it is unlocked; the close button closes without saving.
 */
using System;
using System.Globalization;
using KEngine;
using KEngine.UI;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// 换肤面板
    /// </summary>
    public class UiChangSkinPanel : UiPanel
    {
        /// <summary>
        /// Result of the latest UnLockSkin call; BtnClick reads it right after calling UnLockSkin
        /// on the centred item.
        /// </summary>
        private bool _unLock = true;
        private UiSkinTipsPanel _skinTipsPanel;

        public ScrollRectOnCenter ScrollRect; //滚动视图
        public RectTransform TrItemGrid;
        public RectTransform TrContent;
        public Transform TrMiddlePosition;
        public Transform TrGreyImage; //灰态弯曲图片

        public Transform TrCurMiddleItem; //当前在中间的SlotItem
        private int _count;

        public override void Awake()
        {
            base.Awake();
            // Created first so that SetTips, reached from Show and from the scroll callback, has a
            // panel to show or hide.
            _skinTipsPanel = NewChildPanel<UiSkinTipsPanel>("UI/UiMenu/UiSkinTipsPanel");

            TrMiddlePosition = (Transform)UIComponents["Tr_MiddlePosition"];

            ScrollRect = transform.GetChildByName("ScrollView").GetComponentInChildren<ScrollRectOnCenter>();
            TrContent = transform.GetChildByName("Content").GetComponent<RectTransform>();
            TrItemGrid = transform.GetChildByName("ItemGrid").GetComponent<RectTransform>();
            TrGreyImage = transform.GetChildByName("GreyImage");

            // With no saved skin GetInt returns 0, so index 0 is centred.
            ScrollRect.SetIndexCenter(PlayerPrefs.GetInt("CurSkin"));
            TrCurMiddleItem = ScrollRect.MiddleItem;

            // Counted here, before any Show, so the login-based conditions in UnLockSkin already
            // see today's login.
            LoginCount();

            // Only the centred item keeps its check image visible.
            HideAllDuiImages();
            TrCurMiddleItem.Find("DuiImage").gameObject.SetActive(true);
        }

        //初始化连续滚动视图
        private void InitChangSkinPanel()
        {
            //设置Gird
            TrItemGrid.anchoredPosition3D = new Vector3(TrItemGrid.sizeDelta.x / 2 + 420f - 20f, -122f, 0);

            //设置Content
            TrContent.sizeDelta = TrItemGrid.sizeDelta + new Vector2(800f, 0);

            // 滚动回调
            ScrollRect.StopScrollCallback = (obj) =>
            {
                // Runs each time scrolling stops on an item: the check image moves to that item
                // and it becomes the current middle item.
                HideAllDuiImages();
                obj.transform.Find("DuiImage").gameObject.SetActive(true);

                TrCurMiddleItem = obj.transform;
                // A black HoleColorImage is the locked marker set by UnLockSkin, so the grey
                // overlay appears only over a locked skin.
                TrGreyImage.gameObject.SetActive(TrCurMiddleItem.GetImageByName("HoleColorImage").color == Color.black);

                //设置提示信息面板
                SetTips(TrCurMiddleItem);
            };
        }

        //隐藏所有对号
        private void HideAllDuiImages()
        {
            // Every grid child is expected to own a child named DuiImage.
            for (int i = 0; i < TrItemGrid.childCount; i++)
            {
                Transform child = TrItemGrid.GetChild(i);
                child.Find("DuiImage").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 设置皮肤tips面板
        /// </summary>
        /// <param name="trItem">皮肤Item</param>
        private void SetTips(Transform trItem)
        {
            // An item without a SkinConfig row leaves the tips panel as it was.
            if (!ConfigMgr.SkinConfig.ContainsKey(trItem.name))
            {
                return;
            }

            string[] strArray = ConfigMgr.SkinConfig[trItem.name];

            // Column 3 holds the tip text; an empty entry hides the panel instead of showing it.
            if (!string.IsNullOrEmpty(strArray[3]))
            {

                _skinTipsPanel.ShowSkinTips(trItem, trItem.name);
            }
            else
            {
                _skinTipsPanel.Hide();
            }
        }

        //记录登录的天数来解锁皮肤
        private void LoginCount()
        {
            // The invariant culture fixes the M/d/yy layout, so the second field is always the day
            // of the month, 1 to 31.
            string curTime = DateTime.Now.ToString("M/d/yy", CultureInfo.InvariantCulture);
            string[] timeArray = curTime.Split('/');
            int day = int.Parse(timeArray[1]);

            int lastDay = PlayerPrefs.GetInt("LoginData", 0);
            // Only the day of the month is stored, so any change of that number counts as one more
            // login day: with 4 stored and today the 5th, LoginCount rises by one, and later opens
            // on the 5th add nothing.
            if (lastDay != day)
            {
                PlayerPrefs.SetInt("LoginData", day);

                int loginCount = PlayerPrefs.GetInt("LoginCount", 0);
                loginCount++;

                PlayerPrefs.SetInt("LoginCount", loginCount);
            }
        }

        /// <summary>
        /// 解锁皮肤
        /// </summary>
        /// <param name="trItem"></param>
        private void UnLockSkin(Transform trItem)
        {
            // Starts locked; a case below sets it back to true when its saved counter reaches the
            // threshold. A name above 6 with no case stays locked.
            _unLock = false;
            if (trItem == null)
            {
                return;
            }

            switch (trItem.name)
            {
                case "7":
                    // LoginCount must exceed the threshold, so skin 7 needs at least 2 counted
                    // days and skin 8 at least 7.
                    if (PlayerPrefs.GetInt("LoginCount", 0) > 1)
                    {
                        _unLock = true;
                    }
                    break;
                case "8":
                    if (PlayerPrefs.GetInt("LoginCount", 0) > 6)
                    {
                        _unLock = true;
                    }
                    break;
                case "9":
                    // Level checks use >=, so level 6 unlocks skin 9 and level 16 unlocks skin 10.
                    if (PlayerPrefs.GetInt("PlayerLevel", 1) >= 6)
                    {
                        _unLock = true;
                    }
                    break;
                case "10":
                    if (PlayerPrefs.GetInt("PlayerLevel", 1) >= 16)
                    {
                        _unLock = true;
                    }
                    break;
                case "11":
                    if (PlayerPrefs.GetInt("MaxScore") >= 1500)
                    {
                        _unLock = true;
                    }
                    break;
                // Skins 12 to 16 each compare their own SkinN preference, which reads as 0 when
                // never written.
                case "12":
                    if (PlayerPrefs.GetInt("Skin12") >= 75)
                    {
                        _unLock = true;
                    }
                    break;
                case "13":
                    if (PlayerPrefs.GetInt("Skin13") >= 40)
                    {
                        _unLock = true;
                    }
                    break;
                case "14":
                    if (PlayerPrefs.GetInt("Skin14") >= 60)
                    {
                        _unLock = true;
                    }
                    break;
                case "15":
                    if (PlayerPrefs.GetInt("Skin15") >= 15)
                    {
                        _unLock = true;
                    }
                    break;
                case "16":
                    if (PlayerPrefs.GetInt("Skin16") >= 10)
                    {
                        _unLock = true;
                    }
                    break;
            }

            // Names must parse as integers. Skins numbered 6 or below are always unlocked and keep
            // their colour; higher ones are tinted white when unlocked and black when locked.
            if (int.Parse(trItem.name) > 6)
            {
                trItem.GetImageByName("HoleColorImage").color = _unLock ? Color.white : Color.black;
            }
            else
            {
                _unLock = true;
            }
        }

        public override void Start()
        {
            base.Start();
            // The stop-scroll callback is hooked here, after Awake has found ScrollRect.
            InitChangSkinPanel();
        }



        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            // The centred item is re-checked at click time, so CurSkin is written only for an
            // unlocked skin.
            if (btn.name == "Btn_Sure" && TrCurMiddleItem != null)
            {
                UnLockSkin(TrCurMiddleItem);
                if (_unLock)
                {
                    //保存皮肤信息
                    PlayerPrefs.SetInt("CurSkin", int.Parse(TrCurMiddleItem.name));
                    ParentPanel.GetMediator<UiMenuMediator>().ActiveChangeSkinPanel(false);
                }
            }

            // Closing also goes through the mediator, which hides this panel and re-applies the
            // skin already saved.
            if (btn.name == "Btn_X")
            {
                ParentPanel.GetMediator<UiMenuMediator>().ActiveChangeSkinPanel(false);
            }
        }

        public override void Show()
        {
            base.Show();
            // Every item is re-tinted on each open, so progress earned since the last visit shows
            // up.
            for (int i = 0; i < TrItemGrid.childCount; i++)
            {
                Transform child = TrItemGrid.GetChild(i);
                UnLockSkin(child);
            }
            // Tips start out matching the item centred in Awake or left there by the last scroll.
            SetTips(TrCurMiddleItem);
        }

    }
}
