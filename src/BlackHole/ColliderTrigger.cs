using System;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The mouth of a hole: hands on each building that comes in and that the hole is big enough to
    /// swallow.
    /// </summary>
    public class ColliderTrigger : MonoBehaviour
    {
        private BasePlayer _owner;
        private Action<Transform> _onEat;

        public void Set(BasePlayer owner, Action<Transform> onEat)
        {
            _owner = owner;
            _onEat = onEat;
        }

        void OnTriggerEnter(Collider other)
        {
            OnTriggerStay(other);
        }

        // Checked while the object stays, so a hole that grows under an object swallows it then.
        void OnTriggerStay(Collider other)
        {
            if (other.tag != "building" || _owner.IsDead)
            {
                return;
            }
            var building = other.GetComponent<BaseBuilding>();
            if (building != null && _owner.HoleLevel >= building.Level)
            {
                _onEat(other.transform);
            }
        }
    }
}
