/*
 * Static store for configuration loaded from Unity Resources. Init reads seven CSV tables through
 * CSVHelper.Read into dictionaries of string arrays, splits four text assets into line arrays, and
 * loads one sprite atlas. Every field is public and static, so Init must run before any reader
 * uses them; until then the dictionaries are empty and the arrays and Atlas are null. Calling Init
 * again replaces every field with freshly loaded data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace BlackHole
{
    /// <summary>
    /// 配置管理工具
    /// </summary>
    public class ConfigMgr
    {
        public const string BedgePrefix = "dw_0";
        public const string StarHighLight = "icon-tb-wjx01";
        public const string StarDarkLight = "icon-tb-wjx03";

        public static SpriteAtlas Atlas;
        public static Dictionary<string, string[]> ScoreConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> HoleLevelConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> UserLevelConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> RankExp = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> CameraConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> ClassicRobotConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> SkinConfig = new Dictionary<string, string[]>();

        public static string[] Names;
        public static string[] Titles;
        public static string[] Colors;
        public static string[] BuildingAreas;
        public static void Init()
        {
            ScoreConfig = CSVHelper.Read("Config/score");
            HoleLevelConfig = CSVHelper.Read("Config/holeLevel");
            UserLevelConfig = CSVHelper.Read("Config/exp");
            RankExp = CSVHelper.Read("Config/rank_exp");
            CameraConfig = CSVHelper.Read("Config/camera");
            ClassicRobotConfig = CSVHelper.Read("Config/classicRobot");
            SkinConfig = CSVHelper.Read("Config/skin");
            // If an asset is missing, Resources.Load returns null and reading text throws, which
            // stops Init partway. Splitting on '\n' alone leaves any '\r' at the end of each
            // entry, and a trailing newline adds a final empty entry.
            Names = Resources.Load<TextAsset>("Config/playerNeme").text.Split('\n');
            Titles = Resources.Load<TextAsset>("Config/title").text.Split('\n');
            Colors = Resources.Load<TextAsset>("Config/color").text.Split('\n');
            BuildingAreas = Resources.Load<TextAsset>("Config/buildingArea").text.Split('\n');
            Atlas = Resources.Load<SpriteAtlas>("Atlas/BlackHoleAtlas");
        }

    }
}
