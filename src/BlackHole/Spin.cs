/*
 * Adds Speed degrees of Y rotation each frame, so the spin rate follows the frame rate.
 */
using UnityEngine;

namespace BlackHole
{
    public class Spin : MonoBehaviour
    {
        public float Speed;
        private void Update()
        {
            transform.eulerAngles += new Vector3(0, Speed, 0);
        }
    }
}
