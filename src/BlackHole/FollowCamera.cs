using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The camera rig: it stays on its target, and greys the view while the player is dead.
    /// </summary>
    public class FollowCamera : MonoBehaviour
    {
        public Transform Target;
        // A grey overlay over the whole screen.
        public GameObject GreyImage;

        void LateUpdate()
        {
            if (Target != null)
            {
                transform.position = Target.position;
            }
        }

        public void ActiveGrey(bool state)
        {
            GreyImage.SetActive(state);
        }
    }
}
