using System.Linq;
using KEngine;
using KEngine.UI;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// Starts the game: loads the configs, fills the building pool, opens the menu, and on
    /// GameStart makes the round's holes, the player's and one robot a classicRobot row.
    /// </summary>
    public class SceneMgr : UnitySingleton<SceneMgr>
    {
        public Player Player;
        public FollowCamera FollowCamera;
        // Parent of every hole, the menu's preview hole too.
        public Transform SceneTools;
        // Root of the swallowable buildings.
        public Transform Buildings;
        public int lastRank;

        // Runs before the buildings wake, which read their levels from the configs.
        void Awake()
        {
            ConfigMgr.Init();
        }

        void Start()
        {
            BuildingPool.InitPool(Buildings.GetComponentsInChildren<Transform>());
            EventControl.AddListener<int>(this, MesgEvent.Game_Start, GameStart);
            PanelRoot.WinPanel.NewChildPanel<UiMenuPanel>("UI/UiMenuPanel").Show();
        }

        private void GameStart(int gameModel)
        {
            Player = CreateHole<Player>(PlayerPrefs.GetString("PlayerName"), PlayerPrefs.GetInt("CurSkin"), 10, SceneTools.position);

            // Robots take consecutive names from a random place in the name list, which leaves the
            // player's name out.
            var names = ConfigMgr.Names.Select(n => n.Trim()).Where(n => n != Player.name).ToArray();
            int first = Random.Range(0, names.Length);
            int index = 0;
            foreach (var row in ConfigMgr.ClassicRobotConfig.Values)
            {
                // Columns: 0 id, 1 skin, 2 and 3 the x and z the robot starts around.
                var holeName = names[(first + index) % names.Length];
                var position = new Vector3(int.Parse(row[2]), 0, int.Parse(row[3]));
                CreateHole<Robot>(holeName, int.Parse(row[1]), 11 + index, position);
                index++;
            }

            FollowCamera.Target = Player.transform;
        }

        private T CreateHole<T>(string holeName, int skin, int layer, Vector3 position) where T : BasePlayer
        {
            var hole = SceneTools.gameObject.CreateLocalChild(Resources.Load<GameObject>("Prefabs/Hole")).AddComponent<T>();
            // Holes are told apart by object name, so the object takes the player's name.
            hole.name = holeName;
            hole.PlayerName = holeName;
            hole.SetLayer(layer);
            hole.ChangeSkin(skin);
            hole.SetHole(1);
            hole.RandomPosition(position);
            PlayerPool.Add(hole);
            return hole;
        }

        /// <summary>
        /// Removes the last round's holes and brings back what they swallowed.
        /// </summary>
        public void ResetScene()
        {
            foreach (var player in PlayerPool.GetPlayers())
            {
                Destroy(player.gameObject);
            }
            PlayerPool.Clear();

            var buildings = Buildings.GetComponentsInChildren<Transform>(true);
            foreach (var building in buildings)
            {
                building.gameObject.SetActive(true);
            }
            BuildingPool.InitPool(buildings);
        }
    }
}
