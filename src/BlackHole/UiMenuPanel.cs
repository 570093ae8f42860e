/*
 * Main menu panel: it builds the skin and level-up child panels hidden, fills its labels and
 * badge, and attaches UiMenuMediator, which keeps the player data. Starting a game saves the typed
 * name, raises the Game_Start event, hides the menu hole and opens the play panel; the skin button
 * hands over to the mediator. Show resets the scene and the menu hole each time the menu
 * reappears. Level badges map a level to a tier and a star count.
 */
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiMenuPanel : UiPanel
    {
        public UiMenuMediator Mediator;
        public Text LabMaxScore;
        public InputField InputName;
        public GameObject ActivePanel;

        //用户信息
        public GameObject UserExpPanel; //左下角
        public Transform TrBedge; //段位徽章
        public Slider ExpSlider;
        public int DuanWei; //段位数

        public override void Awake()
        {
            base.Awake();
            // The child panels are created here so the mediator can later reach them with
            // GetChildPanel.
            NewChildPanel<UiChangSkinPanel>("UI/UiMenu/UiChangSkinPanel").Hide();
            NewChildPanel<UiUpLevelPanel>("UI/UiMenu/UiUpLevelPanel").Hide();

            ActivePanel = (GameObject)UIComponents["Obj_ActivePanel"];
            LabMaxScore = (Text)UIComponents["Lab_MaxScore"];
            InputName = (InputField)UIComponents["Input_Name"];

            UserExpPanel = (GameObject)UIComponents["Obj_Anchor_LeftUp"];
            TrBedge = (Transform)UIComponents["Tr_Bedge"];
            ExpSlider = (Slider)UIComponents["Slider_Exp"];

            InputName.text = PlayerPrefs.GetString("PlayerName");

            // Added last, after the components that the mediator's Awake updates through
            // UpdatePlayerInfo have been looked up.
            Mediator = gameObject.AddComponent<UiMenuMediator>();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Start")
            {
                Hide();
                PlayerPrefs.SetString("PlayerName", InputName.text);

                EventControl.Dispatch(this, MesgEvent.Game_Start, 1);
                // Player is set by InitHoleSkin, which Show runs, so the menu must have been shown
                // before Start is pressed.
                Mediator.Player.gameObject.SetActive(false);

                PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlayPanel").Show();
                Singleton<AdsManager>.Instance.HideAds(Singleton<AdsManager>.Instance.bannerAds);
            }
            if (btn.name == "Btn_Skin")
            {
                Mediator.ActiveChangeSkinPanel(true);
            }
        }

        public override void Show()
        {
            base.Show();
            Time.timeScale = 1;

            SceneMgr.Instance.ResetScene();
            Mediator.InitHoleSkin();
            LabMaxScore.text = "BEST:" + PlayerPrefs.GetInt("MaxScore");
            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.bannerAds);
        }

        /// <summary>
        /// 更新玩家信息
        /// </summary>
        /// <param name="level"></param>
        /// <param name="curExp"></param>
        /// <param name="maxExp"></param>
        public void UpdatePlayerInfo(int level, int curExp, int maxExp)
        {
            // Levels above 21 leave the badge and the slider untouched.
            if (level > 21)
            {
                return;
            }

            SetDuanweiAndXing(TrBedge, level);

            // Fill is the fraction of this level's threshold: 30 of 120 gives 0.25.
            ExpSlider.value = (float)curExp / maxExp;
        }

        /// <summary>
        /// 设置徽章
        /// </summary>
        /// <param name="trParent"></param>
        /// <param name="level"></param>
        private void SetDuanweiAndXing(Transform trParent, int level)
        {
            int duanweiIndex;
            int xingIndex;
            // Levels 1 to 6 use tiers 1 and 2 with three stars each; from level 7 each tier has
            // five stars, starting at tier 3. For example level 5 gives tier 2 with 2 stars, level
            // 11 tier 3 with 5 stars and level 12 tier 4 with 1 star.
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
            // Tiers are children named by number, and stars are the first xingIndex children of a
            // tier; a missing tier leaves the whole badge hidden and DuanWei unchanged.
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
            DuanWei = duanweiIndex;
        }

    }
}
