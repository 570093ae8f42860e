/*
 * Holds the player's level and experience for the menu, loading them from preferences in Awake,
 * raising them in AddExp and writing them back on each gain and on destroy. Every change is pushed
 * to UiMenuPanel.UpdatePlayerInfo. It also owns the hole shown on the menu, creating it once and
 * re-skinning it from the CurSkin preference, and switches between the menu and the skin panel.
 */
using System.Linq;
using KEngine;
using KEngine.UI;
using UnityEngine;

namespace BlackHole
{
    public class UiMenuMediator : UiMediator
    {
        //面板
        private UiMenuPanel _uiMenuPanel;

        //洞
        public BasePlayer Player;
        //用户信息
        public int Level;
        public int CurExp;
        public int UpLevelNeedExp;
        public string Bedge;
        public int DuanWei;
        public int Xing;

        public override void Awake()
        {
            base.Awake();
            //用户信息
            _uiMenuPanel = (UiMenuPanel)Panel;
            // A non-empty UserLevel string takes priority: its first comma field becomes the level
            // and is copied into PlayerLevel, then the string is cleared so later runs read
            // PlayerLevel.
            string userData = PlayerPrefs.GetString("UserLevel");
            if (!string.IsNullOrEmpty(userData))
            {
                Level = int.Parse(userData.Split(',')[0]);
                PlayerPrefs.SetInt("PlayerLevel", Level);
                PlayerPrefs.SetString("UserLevel", null);
                Log.Warning("UserLevel Data Is Not Null...");
            }
            else
            {
                Level = PlayerPrefs.GetInt("PlayerLevel", 1);
                Log.Debug("UserLevel Data Is Null...");
            }
            CurExp = PlayerPrefs.GetInt("PlayerCurExp", 0);

            // If the level has no config row, the last row's threshold is kept, as AddExp does, and
            // Bedge stays null.
            if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
            {
                // Column 1 of a level row is the experience needed to leave that level, column 2
                // its badge text.
                UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
                Bedge = ConfigMgr.UserLevelConfig[Level.ToString()][2];
            }
            else
            {
                UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig.Values.Last()[1]);
            }

            _uiMenuPanel.UpdatePlayerInfo(Level, CurExp, UpLevelNeedExp);

        }

        public override void Start()
        {
            base.Start();
            ScreenAdapter.Instance.ChangeTopAchor(_uiMenuPanel.UserExpPanel.transform, 0);
        }

     

        /// <summary>
        /// 初始化主角皮肤
        /// </summary>
        public void InitHoleSkin()
        {
            // The show hole is built only once; later calls just reactivate it and re-apply the
            // skin.
            if (Player == null)
            {
                GameObject holePrefab = Resources.Load<GameObject>("Prefabs/Hole");
                holePrefab.name = "HoleShow";

                GameObject holeObj = UnityEngineExtend.CreateLocalChild(SceneMgr.Instance.SceneTools.gameObject, holePrefab);
                Player = holeObj.AddComponent<BasePlayer>();
                Player.transform.position = new Vector3(55, 0, 39);

                Player.SetHole(3);

                Player.ColliderTrigger.gameObject.SetActive(false);
            }
            Player.gameObject.SetActive(true);

            int skin = PlayerPrefs.GetInt("CurSkin");
            Player.ChangeSkin(skin);
        }

        public void ActiveChangeSkinPanel(bool state)
        {
            if (state)
            {
                // Player must already exist, which InitHoleSkin ensures when the menu is shown,
                // because the lines after this branch toggle it.
                Panel.GetChildPanel<UiChangSkinPanel>().Show();
            }
            else
            {
                Panel.GetChildPanel<UiChangSkinPanel>().Hide();
                //更新skin
                InitHoleSkin();
            }
            _uiMenuPanel.ActivePanel.SetActive(!state);
            Player.gameObject.SetActive(!state);

        }

        /// <summary>
        /// 增加经验
        /// </summary>
        /// <param name="exp"></param>
        public void AddExp(int exp)
        {
            CurExp += exp;
            // At most one level is gained per call: with 80 of 100, adding 250 gives 330, so the
            // level rises once and 230 is carried to the next call. When the new level has no
            // config row the old threshold carries over.
            if (CurExp >= UpLevelNeedExp)
            {
                CurExp = CurExp - UpLevelNeedExp;
                Level++;
                if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
                {
                    UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
                }
                // The level-up panel is shown only when a level was gained.
                Panel.GetChildPanel<UiUpLevelPanel>().UpdateUpLevelInfo(Level);
            }

            PlayerPrefs.SetInt("PlayerLevel", Level);
            PlayerPrefs.SetInt("PlayerCurExp", CurExp);
            _uiMenuPanel.UpdatePlayerInfo(Level, CurExp, UpLevelNeedExp);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Writes the same keys as AddExp so the values survive teardown.
            PlayerPrefs.SetInt("PlayerLevel", Level);
            PlayerPrefs.SetInt("PlayerCurExp", CurExp);
        }
    }
}
