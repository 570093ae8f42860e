/*
 * String keys for EventControl events; CarMapManager listens on Game_Start, which carries an int
 * game mode, and on Game_Over.
 */
namespace BlackHole
{
    public class MesgEvent
    {
        //启动
        public const string Game_Start = "GameStart";
        //积分变更
        public const string Game_ScoreUpdate = "ScoreUpdate";
        //打败对手
        public const string Game_KillPlayer = "KillPlayer";
        //黑洞升级
        public const string Game_HoleUp = "HoleUp";
        public const string Game_IsDead = "IsDead";
        //游戏结束
        public const string Game_Over = "GameOver";
    }
}
