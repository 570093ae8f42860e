/*
 * Runs the in-game HUD. Awake pulls the widgets out of the UiPlayPanel's UIComponents, subscribes
 * to the score, kill, hole-up and death events, and starts a start countdown. When that countdown
 * passes 3, it shows the top anchors and starts a 120-second match countdown on the same Timer.
 * Each event handler shows a tip and hides it from the OnComplete of a DOTween tween. UiPlayPanel
 * calls UpdatePlayersScore every frame. When the match clock reaches zero, the settlement panel
 * opens and Time.timeScale is set to 0.
 */
using DG.Tweening;
using KEngine;
using KEngine.UI;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiPlayMediator : UiMediator
    {
        private UiPlayPanel _uiPlayPanel;

        private int Score;
        public Text LabDownTime;
        public Text LabKillPlayer;
        public Text LabKillPlayerTips;
        public Text LabRestTimeTips;
        /// <summary>
        /// A single Timer component, added in Awake, drives the start countdown first and then the
        /// match countdown.
        /// </summary>
        private Timer _downTimer;
        private Transform _trPlayers;
        private Transform _trHoleUp;
        private Transform _trKillPlayerTips;
        private Transform _trRestTimeTips;
        public GameObject ObjResurrection;
        public GameObject FlapTextPrefab;
        public GameObject TopLeft;
        public GameObject TopRight;
        /// <summary>
        /// Counts up from zero on each Game_KillPlayer event and is shown in LabKillPlayer; nothing
        /// in this class resets it.
        /// </summary>
        private int _killCount;
        /// <summary>
        /// Stays true while the 0.05-second gate in FlapText is open, so a burst of score events
        /// vibrates at most once per window.
        /// </summary>
        private bool _isVibrating;
        public override void Awake()
        {
            base.Awake();
            _uiPlayPanel = (UiPlayPanel) base.Panel;
            // Each entry is cast to the type it is used as, so an entry of another type throws an
            // InvalidCastException here.
            LabRestTimeTips = (Text) _uiPlayPanel.UIComponents["Lab_RestTimeTips"];
            LabKillPlayerTips = (Text) _uiPlayPanel.UIComponents["Lab_KillPlayerTips"];
            LabKillPlayer = (Text) _uiPlayPanel.UIComponents["Lab_KillCount"];
            LabDownTime = (Text) _uiPlayPanel.UIComponents["Lab_DownTime"];
            _trPlayers = (Transform) _uiPlayPanel.UIComponents["Tr_Players"];
            _trHoleUp = (Transform) _uiPlayPanel.UIComponents["Tr_HoleUp"];
            _trKillPlayerTips = (Transform) _uiPlayPanel.UIComponents["Tr_KillPlayerTips"];
            _trRestTimeTips = (Transform) _uiPlayPanel.UIComponents["Tr_RestTimeTips"];
            ObjResurrection = (GameObject) _uiPlayPanel.UIComponents["Obj_Resurrection"];
            TopLeft = (GameObject) _uiPlayPanel.UIComponents["Obj_Anchor_LeftUp"];
            TopRight = (GameObject) _uiPlayPanel.UIComponents["Obj_Anchor_RightUp"];
            // The Timer must exist before StartGame runs below, because StartGame starts the first
            // countdown on it.
            _downTimer = gameObject.AddComponent<Timer>();
            // Listeners are registered with this as owner, so OnDestroy can remove them with one
            // call.
            EventControl.AddListener<int>(this, MesgEvent.Game_ScoreUpdate, FlapText);
            EventControl.AddListener<int, BasePlayer>(this, MesgEvent.Game_KillPlayer, KillPlayer);
            EventControl.AddListener(this, MesgEvent.Game_HoleUp, HoleUp);
            EventControl.AddListener<BasePlayer>(this, MesgEvent.Game_IsDead, IsDead);
            StartGame();
        }

        public override void Start()
        {
            base.Start();
            // Runs after Awake, which has already assigned TopLeft and TopRight from the panel's
            // components.
            ScreenAdapter.Instance.ChangeTopAchor(TopLeft.transform, 0);
            ScreenAdapter.Instance.ChangeTopAchor(TopRight.transform, 0);
        }

        private void StartGame()
        {
            Text labStartGameDownTime = this.transform.GetTextByName("Lab_StartGameDownTime");
            TopLeft.SetActive(false);
            TopRight.SetActive(false);
            this.transform.Find("Obj_StartGame").gameObject.SetActive(true);
            // The label shows 4 minus the elapsed count, e.g. CurrentTime 1 gives "3". Once
            // CurrentTime exceeds 3, the timer is cancelled, the overlay is hidden, the anchors
            // are shown, and DownTime starts a new run on the same timer.
            _downTimer.StartInvokeRepeating(4, 1, () =>
            {
                labStartGameDownTime.text = (4 - _downTimer.CurrentTime).ToString();
                if (_downTimer.CurrentTime > 3)
                {
                    _downTimer.CancelInvoke();
                    TopLeft.SetActive(true);
                    TopRight.SetActive(true);
                    this.transform.Find("Obj_StartGame").gameObject.SetActive(false);
                    DownTime();
                }
            });
        }

        private void IsDead(BasePlayer tmpPlayer)
        {
            ObjResurrection.SetActive(true);
            // HoleColor is trimmed and placed after '#' in a rich-text colour tag, so it must be a
            // bare hex colour; the killer's name is drawn at size 48.
            ObjResurrection.GetTextByName("KilledLabel").text = $"You have been eaten by <color=#{tmpPlayer.HoleColor.Trim()}><size=48>{tmpPlayer.PlayerName}</size></color>";
            // The scale tween to Vector3.one is used for its OnComplete, which hides the revive
            // prompt after 3 seconds.
            this.transform.DOScale(Vector3.one, 3f).OnComplete(() =>
            {
                ObjResurrection.SetActive(false);
            });
        }

        private void KillPlayer(int score, BasePlayer killedPlayer)
        {
            _killCount++;
            LabKillPlayer.text = $"Kills: {_killCount}";
            _trKillPlayerTips.gameObject.SetActive(true);
            LabKillPlayerTips.text = "Eat hole +" + score;
            LabKillPlayerTips.color = killedPlayer.SkinColor;
            // The tip takes the victim's skin colour and is hidden when a 1-second linear tween of
            // this transform's local X to 0 completes.
            this.transform.DOLocalMoveX(0, 1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _trKillPlayerTips.gameObject.SetActive(false);
            });
        }

        private void HoleUp()
        {
            // Resetting y to 150 each time makes a repeated event replay the 0.5-second rise to y
            // 250 from the same start.
            _trHoleUp.localPosition = new Vector3(0, 150);
            _trHoleUp.gameObject.SetActive(true);
            _trHoleUp.DOLocalMoveY(250, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _trHoleUp.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Expects the list in rank order, because index 0 gets ActiveHuangguan(true) and every
        /// other index gets false. Children 0 to 2 of _trPlayers show the top three. Child 3 is an
        /// extra row, shown only when the local player (matched by the PlayerName pref) ranks
        /// fourth or lower, and hidden when they are in the top three.
        /// </summary>
        public void UpdatePlayersScore(System.Collections.Generic.List<BasePlayer> list)
        {
            for (int j = 0; j < list.Count; j++)
            {
                BasePlayer tmpPlayer = list[j];
                tmpPlayer.ActiveHuangguan(j == 0);
                if (j < 3)
                {
                    UpdateItemInfo(j, _trPlayers.GetChild(j), tmpPlayer);
                    if (tmpPlayer.PlayerName == PlayerPrefs.GetString("PlayerName"))
                        _trPlayers.GetChild(3).gameObject.SetActive(false);
                }
                else if (tmpPlayer.PlayerName == PlayerPrefs.GetString("PlayerName"))
                {
                    _trPlayers.GetChild(3).gameObject.SetActive(true);
                    UpdateItemInfo(j, _trPlayers.GetChild(3), tmpPlayer);
                }
            }
        }

        private void UpdateItemInfo(int cnt, Transform tr, BasePlayer tmpPlayer)
        {
            Text labScore = tr.GetTextByName("LabScore");
            // cnt + 1 is evaluated before the string concatenation, so cnt 0 with score 120 and
            // name X gives "1 - 120pts  X".
            labScore.text = cnt + 1 + " - " + tmpPlayer.Score + "pts  " + tmpPlayer.PlayerName;
            // The local player's row gets a translucent ColorImage in their skin colour plus white
            // text; other rows hide the image and colour the text with the skin colour.
            if (tmpPlayer.PlayerName == PlayerPrefs.GetString("PlayerName"))
            {
                tr.GetChildByName("ColorImage").gameObject.SetActive(true);
                tr.GetImageByName("ColorImage").color = new Color(tmpPlayer.SkinColor.r, tmpPlayer.SkinColor.g, tmpPlayer.SkinColor.b, 0.7058824f);
                labScore.color = Color.white;
            }
            else
            {
                tr.GetChildByName("ColorImage").gameObject.SetActive(false);
                labScore.color = tmpPlayer.SkinColor;
            }
        }

        public void DownTime()
        {
            // Does nothing when LabDownTime is null.
            if (LabDownTime != null)
            {
                _downTimer.StartInvokeRepeating(120, 1, () =>
                {
                   // localtime counts down from 120, and each of the two checks below fires only
                   // on the tick where it equals exactly 60 or exactly 30.
                   var localtime = 120 - _downTimer.CurrentTime;
                   if(System.Math.Abs(localtime - 60) <= 0)
                    {
                        RestTimeTipsShow(60);
                    }
                   if(System.Math.Abs(localtime - 30) <= 0)
                    {
                        RestTimeTipsShow(30);
                    }

                    // Splits localtime into minutes and seconds via TimeStr, e.g. 75 gives 1 and
                    // 15, shown as "01:15".
                    LabDownTime.text = TimeStr((int)(localtime / 60)) + ":" + TimeStr((int)(localtime % 60));
                    // From 10 down, LabRestTimeTips is shown and mirrors the clock text.
                    if (localtime <= 10)
                    {
                        LabRestTimeTips.gameObject.SetActive(true);
                        LabRestTimeTips.text = LabDownTime.text;
                    }
                    // At zero, the play panel closes, the settlement panel opens, Game_Over is
                    // dispatched, and timeScale 0 freezes scaled-time updates.
                    if (localtime <= 0)
                    {
                        _uiPlayPanel.CloseImmediate(false);
                        PanelRoot.WinPanel.NewChildPanel<UiSettlementPanel>("UI/UiSettlementPanel", LoadType.Resources).Show();
                        EventControl.Dispatch(this, MesgEvent.Game_Over);
                        Time.timeScale = 0;
                    }
                });
            }
        }

        void RestTimeTipsShow(int time)
        {
            Log.Debug("剩余时间");
            // Hides every child of the tip holder, then shows only RestTimeTips for the 1-second
            // tween and sets its label, e.g. 30 gives "30s".
            _trRestTimeTips.HideAllChild();
            var tr = _trRestTimeTips.Find("RestTimeTips");
            tr.gameObject.SetActive(true);
            this.transform.DOScale(Vector3.one, 1f).OnComplete(() =>
            {
                tr.gameObject.SetActive(false);
            });
            _trRestTimeTips.GetTextByName("RestTimeTipsLabel").text = $"{time}s";
        }

        private string TimeStr(int time)
        {
            // Pads values below 10 with a leading zero: 5 gives "05", while 12 stays "12".
            return (time < 10) ? ("0" + time) : (time + "");
        }

        private void FlapText(int score)
        {
            // The prefab is loaded from Resources on first use and kept in FlapTextPrefab for
            // later calls.
            if (FlapTextPrefab == null)
            {
                FlapTextPrefab = Resources.Load<GameObject>("Prefabs/FlapText");
            }
            // Each popup shows "+score", rises 60 local units over 0.5 seconds, and is then
            // destroyed.
            GameObject text = gameObject.CreateLocalChild(FlapTextPrefab);
            text.GetComponentInChildren<Text>().text = "+" + score;
            text.transform.DOLocalMoveY(60, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                text.SetActive(false);
                Destroy(text);
            });
            // Calls Vibrate(50), then ignores further vibration requests until a 0.05-second tween
            // clears _isVibrating.
            if (!_isVibrating)
            {
                _isVibrating = true;
                Singleton<SDKManager>.Instance.Vibrate(50);
                transform.DOScale(Vector3.one, 0.05f).OnComplete(() =>
                {
                    _isVibrating = false;
                });
            }
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the listeners that Awake registered under this owner.
            EventControl.RemvoeListener(this);
        }
    }
}
