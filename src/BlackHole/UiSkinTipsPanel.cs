/*
 * Tip bubble for the skin list: ShowSkinTips fills the description and a coloured progress line
 * from the skin's config row, and Update keeps the bubble under the tracked item while it scrolls.
 * The progress value comes from the same preferences UiChangSkinPanel checks to unlock that skin.
 */
using KEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// 选择了不同的皮肤显示提示
    /// </summary>
    public class UiSkinTipsPanel : UiPanel
    {
        public Text LabContent;
        public Text LabCurProgress;

        public Transform TrCurItem;

        public override void Awake()
        {
            base.Awake();

            //以便提示面板的层级关系在前面
            KEngine.UnityEngineExtend.GetRectTransform(gameObject).SetSiblingIndex(0);

            LabContent = (Text)UIComponents["Lab_Content"];
            LabCurProgress = (Text)UIComponents["Lab_CurProgress"];
        }

        public override void Update()
        {
            base.Update();
            // Only x follows the item; scale shrinks with distance from the parent's centre, so a
            // local x of 180 gives (360 - 90) / 360 = 0.75 and a local x of 720 gives 0.
            if (TrCurItem != null)
            {
                transform.position = new Vector3(TrCurItem.transform.position.x, transform.position.y, transform.position.z);

                transform.localScale = Vector3.one * (360 - Mathf.Abs(transform.localPosition.x) / 2f) / 360;
            }
        }

        /// <summary>
        /// 展示皮肤tips
        /// </summary>
        /// <param name="trItem"></param>
        /// <param name="key"></param>
        public void ShowSkinTips(Transform trItem, string key)
        {
            Show();

            TrCurItem = trItem;

            // The item is tracked and the panel shown even when the key has no config row.
            if (!ConfigMgr.SkinConfig.ContainsKey(key))
            {
                return;
            }

            string[] strArray = ConfigMgr.SkinConfig[key];

            LabContent.text = strArray[3];

            string tips = string.Empty;
            // Column 2 is a hex colour for the rich-text tag; skin 7 shows no progress line.
            if (key == "7")
            {
                tips = string.Empty;
            }
            else if (key == "8")
            {
                tips = string.Format("<color=#{0}>{1}</color>", strArray[2].Trim(), "Current: " + PlayerPrefs.GetInt("LoginCount", 0) + "  ");
            }
            else if (key == "9" || key == "10")
            {
                int lv = PlayerPrefs.GetInt("PlayerLevel", 1);
                // For these skins the current level's badge text from UserLevelConfig column 2 is
                // shown instead of a number.
                tips = string.Format("<color=#{0}>{1}</color>", strArray[2].Trim(), "Current level:" + ConfigMgr.UserLevelConfig[lv.ToString()][2]);
            }
            else if (key == "11")
            {
                tips = string.Format("<color=#{0}>{1}</color>", strArray[2].Trim(), "BEST:" + PlayerPrefs.GetInt("MaxScore", 0));
            }
            else
            {
                tips = string.Format("<color=#{0}>{1}</color>", strArray[2].Trim(), "BEST:" + PlayerPrefs.GetInt("Skin" + key, 0));
            }

            LabCurProgress.text = tips;

            // Scale and position restart from the centre, and Update adjusts them on the next
            // frame.
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
        }

    }
}
