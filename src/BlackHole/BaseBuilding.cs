/*
 * Gives a scene object a score level read from ScoreConfig by its name, and pulls it down hard
 * while it has a Rigidbody. Level is set in Awake for objects that start low, and reset on
 * collisions while the object is raised. BuildingPool reads Level to pick what a hole may chase.
 */
using KEngine;
using UnityEngine;

namespace BlackHole
{
    public class BaseBuilding : MonoBehaviour
    {
        public int Level;
        public int Layer = 8;
        private float power = 200;

        void Awake()
        {
            SetLayer(Layer);

            // Objects that start at or above a height of 5 keep level 0 until a collision while at
            // height 1 or more sets it.
            if (transform.position.y < 5)
            {
                Level = GetLevel(gameObject.name);
            }
        }

        void Update()
        {
            var rigidbody = gameObject.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
               // Scaling by mass gives the same extra downward acceleration of 200 for any mass.
               rigidbody.AddForce(Vector3.down * power * rigidbody.mass);
            }
            if (transform.position.y < -60)
            {
                gameObject.SetActive(false);
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            if (transform.position.y < 1) return;

            // A hit against another building takes that building's name, so a stacked piece
            // inherits the level of what it lands on.
            Level = GetLevel(collision.gameObject.tag == "building" ? collision.gameObject.name : gameObject.name);
        }

        public void SetLayer(int layer)
        {
            var childs = transform.GetComponentsInChildren<Transform>();
            foreach (var item in childs)
            {
                item.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// Returns column 4 of the ScoreConfig row keyed by the name's first four characters, but
        /// only for names starting with 1 to 6 on objects with a BoxCollider; otherwise 0. Example:
        /// a name beginning "3005" with a BoxCollider reads ScoreConfig["3005"][4].
        /// </summary>
        private int GetLevel(string buildingName)
        {
            var code = buildingName.Substring(0, 1);
            if (code == "1" || code == "2" || code == "3" || code == "4" || code == "5"
              || code == "6")
            {
                if (transform.GetComponent<BoxCollider>() != null)
                {
                    string rootName = buildingName.Substring(0, 4);
                    if (ConfigMgr.ScoreConfig.ContainsKey(rootName))
                    {
                        return int.Parse(ConfigMgr.ScoreConfig[rootName][4]);
                    }
                }
            }
            return 0;
        }
    }
}
