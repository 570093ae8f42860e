using KEngine;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The look of a hole: its skin object, tinted with the hole's colour, and the ring that shows
    /// the score gained within the current level.
    /// </summary>
    public class HoleSkin : MonoBehaviour
    {
        public GameObject SkinObj;
        public Image CurExpImage;

        void Awake()
        {
            SkinObj = transform.GetChildByName("Skin").gameObject;
            CurExpImage = transform.GetImageByName("CurExpImage");
        }

        /// <summary>
        /// Every skin is the same model, tinted with the hole's SkinColor.
        /// </summary>
        public void Change(int index)
        {
            var color = GetComponent<BasePlayer>().SkinColor;
            foreach (var item in SkinObj.GetComponentsInChildren<MeshRenderer>(true))
            {
                foreach (var mat in item.materials)
                {
                    mat.color = color;
                }
            }
        }
    }
}
