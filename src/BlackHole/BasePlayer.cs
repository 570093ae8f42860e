/*
 * Drives one black hole, shared by the human player and robots: it eats buildings reported by its
 * ColliderTrigger, gains score and levels, and kills or is killed by other holes. AddScore feeds
 * UpLevel, which calls SetHole to load the next size and threshold from HoleLevelConfig and
 * refresh the chase list from BuildingPool. Each Update compares this hole against every live
 * player from PlayerPool. A death starts a five second timer that calls Resurrection. The human
 * player is recognised by matching the GameObject name of SceneMgr.Instance.Player, and only it
 * sends score events and greys the camera.
 */
using DG.Tweening;
using KEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tool;
using UnityEngine;

namespace BlackHole
{
    public class BasePlayer : MonoBehaviour
    {
        public HoleSkin Skin;
        public string PlayerName;
        public int HoleLevel;
        public float MoveSpeed;
        public int Score;
        public bool IsGameStart { get; private set; }
        public int HoleRadius { get; private set; }
        public bool IsDead { get; private set; }
        public int CurLevelExp;
        public int UpLevelExp;
        public GameObject HuangguanObj;
        public GameObject BlackHole;
        public ColliderTrigger ColliderTrigger;
        public List<Transform> ChaseBuildings;
        public string HoleColor;
        public Color SkinColor;
        // 楼  汽车  人类  警察
        public int LouCount;
        public int CarCount;
        public int PeopleCount;
        public int PoliceCount;
        public int KillCount;

        protected virtual void Awake()
        {
            Skin = gameObject.AddComponent<HoleSkin>();
            IsGameStart = false;
            HoleLevel = 1;
            HoleRadius = 2;
            IsDead = false;
            MoveSpeed = 10;

            HuangguanObj = transform.GetChildByName("Huangguan").gameObject;

            BlackHole = transform.GetChildByName("BlackHole").gameObject;
            BlackHole.SetActive(true);
            ColliderTrigger = transform.GetChildByName("ColliderTrigger").gameObject.AddComponent<ColliderTrigger>();
            // AddScore is handed to the trigger as its callback, so every eaten transform comes
            // back through it.
            ColliderTrigger.Set(this, AddScore);

        }

        protected virtual void Start()
        {
            // Holes are flagged as started three seconds after Start.
            TimerManager.Invoke("BasePlayer", 3f, GameStart);
        }

        private void GameStart()
        {
            IsGameStart = true;
        }

        protected virtual void Update()
        {
            if (IsDead) return;

            var players = PlayerPool.GetPlayers();
            foreach (var item in players)
            {
                // Skipping dead players means a hole already killed this frame is not handled a
                // second time.
                if (item == this || item.IsDead) continue;

                // Using this hole's own height for the other position makes the test a distance on
                // the ground plane only.
                var p = new Vector3(item.transform.position.x, transform.position.y, item.transform.position.z);
                var d = Vector3.Distance(p, transform.position);
                // Half the radius gap is the kill range. Example: radii 6 and 2 give 2, so centres
                // closer than 2 units mean the bigger hole wins; equal radii give 0, so neither
                // can kill the other.
                var ds = Math.Abs(item.HoleRadius - HoleRadius) / 2f;
                if (d < ds)
                {
                    if (item.HoleRadius > HoleRadius)
                    {
                        IsKilled(item);
                        // Once this hole is dead, no further players are checked.
                        break;
                    }
                    else
                    {
                        item.IsKilled(this);
                        KillCount++;
                    }
                }
            }
        }

        public void ChangeSkin(int index)
        {
            if (ConfigMgr.SkinConfig.ContainsKey(index.ToString()))
            {
                // Column 2 of the skin row is a hex colour string; on a missing key, HoleColor
                // keeps its old value.
                HoleColor = ConfigMgr.SkinConfig[index.ToString()][2];
            }
            else
            {
                KEngine.Log.Error("ChangeSkin: "+ index);
            }
            
            // Dividing by 255 brings the byte channels and the alpha of 255 into Unity's 0 to 1
            // range. Example: "FF8000" gives r 1, g about 0.5, b 0, a 1.
            SkinColor = ConvertColor(HoleColor) / 255;
            Skin.Change(index);
        }

        Color ConvertColor(string colorString)
        {
            // The hex string is read as one integer whose bits 16 to 23, 8 to 15 and 0 to 7 hold
            // red, green and blue.
            int intValue = int.Parse(colorString, NumberStyles.HexNumber);
            var pixColor = new Color();
            pixColor.a = 255f;
            pixColor.r = Convert.ToByte((intValue >> 16) & 0xFF);
            pixColor.g = Convert.ToByte((intValue >> 8) & 0xFF);
            pixColor.b = Convert.ToByte((intValue >> 0) & 0xFF);
            return pixColor;
        }

        public void RandomPosition(Vector3 position)
        {
            // The offset keeps the hole within 4 units on x and 10 units on z of the given spawn
            // point.
            var x = UnityEngine.Random.Range(-4f, 4f);
            var z = UnityEngine.Random.Range(-10f, 10f);
            transform.position = position + new Vector3(x, 0, z);

        }

        public virtual void IsKilled(BasePlayer player)
        {
            IsDead = true;
            BlackHole.SetActive(false);
            Skin.SkinObj.SetActive(false);
            // The killer earns half the victim's level times ten, so a level 3 victim is worth 15.
            var score = (int) (HoleLevel * 1f /2 * 10);
            player.Score += score;
            if (player.gameObject.name == SceneMgr.Instance.Player.gameObject.name )
            {
                EventControl.Dispatch(this, MesgEvent.Game_ScoreUpdate, score);
                EventControl.Dispatch(this, MesgEvent.Game_KillPlayer, score,this);
            }

            if (gameObject.name == SceneMgr.Instance.Player.gameObject.name)
            {
                SceneMgr.Instance.FollowCamera.ActiveGrey(true);
            }

            // Resurrection runs under the same "BasePlayer" key that OnDestroy cancels.
            TimerManager.Invoke("BasePlayer", 5f, Resurrection);
        }

        public virtual void Resurrection()
        {
            IsDead = false;
            BlackHole.SetActive(true);
            Skin.SkinObj.SetActive(true);

            // The human player revives in place; only robots are moved.
            if (gameObject.name == SceneMgr.Instance.Player.gameObject.name)
            {
                SceneMgr.Instance.FollowCamera.ActiveGrey(false);
                return;
            }

            // The integer Range excludes 30, so robots move by -30 to 29 on x and z, and their
            // height is reset to 0.
            transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-30,30), 0,
                transform.position.z + UnityEngine.Random.Range(-30, 30));
        }

        public void SetLayer(int layer)
        {
            var childs = transform.GetComponentsInChildren<Transform>();
            foreach (var item in childs)
            {
                // The trigger child always takes layer 9 whatever layer is passed, so its layer
                // stays apart from the hole body.
                item.gameObject.layer = item.name == "ColliderTrigger" ? 9 : layer;
            }
        }

        // Collider trigger add score
        protected virtual void AddScore(Transform tr)
        {
            if (tr.gameObject.tag == "building")
            {
                if (tr.name.Length >= 4)
                {
                    // The building is hidden and dropped from the pool before the score lookup, so
                    // a name with no ScoreConfig row is still eaten but scores nothing.
                    tr.gameObject.SetActive(false);
                    BuildingPool.RemoveBuilding(tr);

                    var code = tr.name.Substring(0, 4);
                    if (!ConfigMgr.ScoreConfig.ContainsKey(code))
                    {
                        return;
                    }
                    var addScore = int.Parse(ConfigMgr.ScoreConfig[code][3]);
                    Score += addScore;
                    if (gameObject.name == SceneMgr.Instance.Player.gameObject.name)
                    {
                        EventControl.Dispatch(this, MesgEvent.Game_ScoreUpdate, addScore);
                    }

                    // Code 1008 also falls in the people group below, so a police kill raises both
                    // counters.
                    if (code == "1008") // police
                    {
                        PoliceCount++;
                    }
                    if (code == "1005" || code == "1006" || code == "1007" || code == "1008" || code == "1009")
                    {
                        PeopleCount++;
                    }
                    if (code == "2013" || code == "3004" || code == "3005" || code == "3006" || code == "3007")
                    {
                        CarCount++;
                    }
                    if (code == "3011" || code == "3012" || code == "3013" || code == "3014" || code == "3015"
                        || code == "3017" || code == "4002" || code == "4003" || code == "4004" || code == "4005"
                        || code == "4006" || code == "4007" || code == "4009" || code == "5001" || code == "5002"
                        || code == "5003" || code == "5004" || code == "5005" || code == "6001" || code == "6002"
                        || code == "6003" || code == "6004" || code == "6005" || code == "6006")
                    {
                        LouCount++;
                    }

                    // The bar shows progress through the current level. Example: CurLevelExp 100,
                    // UpLevelExp 250 and Score 175 give 0.5; a full bar resets to 0.
                    Skin.CurExpImage.fillAmount = (Score - CurLevelExp) * 1f / (UpLevelExp - CurLevelExp);
                    if (Skin.CurExpImage.fillAmount >= 1)
                    {
                        Skin.CurExpImage.fillAmount = 0;
                    }

                    // At most one level is gained per eaten building. The second test stops
                    // level-ups once SetHole has found no next row, because UpLevelExp then stays
                    // equal to CurLevelExp.
                    if (Score >= UpLevelExp && CurLevelExp < UpLevelExp)
                    {
                        UpLevel();
                    }
                }
            }
        }

        protected virtual void UpLevel()
        {
            HoleLevel++;
            // The old threshold becomes the floor of the new level, so the bar restarts from 0.
            CurLevelExp = UpLevelExp;
            SetHole(HoleLevel);
            // 升级增加速度
            MoveSpeed = 10 + (HoleLevel - 1) * 1f;

        }

        /// <summary>
        /// Loads the row for a level: column 1 is the next threshold and column 2 the radius, which
        /// is also the scale reached in a 0.2 second tween. A missing row leaves everything
        /// unchanged.
        /// </summary>
        public void SetHole(int level)
        {
            var key = level.ToString();
            if (!ConfigMgr.HoleLevelConfig.ContainsKey(key))
            {
                return;
            }
            var values = ConfigMgr.HoleLevelConfig[key];
            UpLevelExp = int.Parse(values[1]);
            HoleRadius = int.Parse(values[2]);
            transform.DOScale(Vector3.one * HoleRadius, 0.2f);
            // The chase list is refilled from the pool at each size change, so it holds only
            // grounded buildings of this level or lower.
            ChaseBuildings = BuildingPool.GetEatableBuildings(level);
        }

        public void ActiveHuangguan(bool state)
        {
            HuangguanObj.SetActive(state);
        }

        protected virtual void OnDestroy()
        {
            // Listeners and pending timers under the "BasePlayer" key are dropped so no callbacks
            // reach a destroyed hole.
            EventControl.RemvoeListener(this);
            TimerManager.CancleInvoke("BasePlayer");
        }
    }
}
