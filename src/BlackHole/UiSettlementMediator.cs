/*
 * Fills the settlement ranking on Awake. Each numbered row of Tr_ItemGrid shows the player at the
 * same PlayerPool index, and the local player's row also sets the title, rank, saved records and
 * experience.
 */
using KEngine;
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiSettlementMediator : UiMediator
    {
        public override void Awake()
        {
            base.Awake();
            ShowPlayersRank();
        }

        private void ShowPlayersRank()
        {
            gameObject.GetTextByName("Lab_Title").text = "吃鸡狂魔";
            Transform trItemGrid = transform.GetChildByName("Tr_ItemGrid");
            // Rows are found by the names "0", "1" and so on and paired with the player at the
            // same index, so the pool must hold at least as many players as the grid has rows.
            for (int i = 0; i < trItemGrid.childCount; i++)
            {
                Transform trItem = trItemGrid.Find(i + "");
                BasePlayer tmpPlayer = PlayerPool.GetPlayers()[i];
                trItem.GetTextByName("LabScore").text = tmpPlayer.Score + $"pts  {tmpPlayer.PlayerName}";
                trItem.GetTextByName("LabScore").color = tmpPlayer.SkinColor;
                // The local player is matched by the PlayerName pref, and the title is taken from
                // ConfigMgr.Titles at their zero-based index.
                if (tmpPlayer.PlayerName == PlayerPrefs.GetString("PlayerName"))
                {
                    gameObject.GetTextByName("Lab_Title").text = ConfigMgr.Titles[i];
                    // MaxScore and the Skin12 to Skin16 keys each keep the highest value seen, so
                    // a worse game leaves them unchanged; missing keys read as 0.
                    int maxScore = PlayerPrefs.GetInt("MaxScore", 0);
                    if (maxScore < tmpPlayer.Score)
                        PlayerPrefs.SetInt("MaxScore", tmpPlayer.Score);
                    trItem.GetChildByName("BlockImage").gameObject.SetActive(true);
                    trItem.GetImageByName("BlockImage").color = new Color(tmpPlayer.SkinColor.r, tmpPlayer.SkinColor.g, tmpPlayer.SkinColor.b, 0.47058824f);
                    trItem.GetTextByName("LabScore").color = Color.white;
                    // lastRank is one-based, so row 0 stores 1.
                    SceneMgr.Instance.lastRank = i + 1;
                    if (PlayerPrefs.GetInt("Skin12") < tmpPlayer.LouCount)
                        PlayerPrefs.SetInt("Skin12", tmpPlayer.LouCount);
                    if (PlayerPrefs.GetInt("Skin13") < tmpPlayer.CarCount)
                        PlayerPrefs.SetInt("Skin13", tmpPlayer.CarCount);
                    if (PlayerPrefs.GetInt("Skin14") < tmpPlayer.PeopleCount)
                        PlayerPrefs.SetInt("Skin14", tmpPlayer.PeopleCount);
                    if (PlayerPrefs.GetInt("Skin15") < tmpPlayer.PoliceCount)
                        PlayerPrefs.SetInt("Skin15", tmpPlayer.PoliceCount);
                    if (PlayerPrefs.GetInt("Skin16") < tmpPlayer.KillCount)
                        PlayerPrefs.SetInt("Skin16", tmpPlayer.KillCount);
                    // The row's LabWjx text must parse as an integer, or int.Parse throws; the
                    // parsed value is added as experience through the menu panel's mediator.
                    int exp = int.Parse(trItem.GetTextByName("LabWjx").text);
                    PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Mediator.AddExp(exp);
                }
            }
        }
    }
}
