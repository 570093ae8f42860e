using System.Linq;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// A computer hole: it heads for the nearest building it can swallow.
    /// </summary>
    public class Robot : BasePlayer
    {
        private Vector3 _wanderPoint;

        protected override void Update()
        {
            base.Update();
            if (!IsGameStart || IsDead)
            {
                return;
            }

            ChaseBuildings.RemoveAll(b => b == null || !b.gameObject.activeInHierarchy);
            if (ChaseBuildings.Count == 0)
            {
                ChaseBuildings = BuildingPool.GetEatableBuildings(HoleLevel);
            }
            var target = ChaseBuildings.OrderBy(b => Vector3.Distance(b.position, transform.position)).FirstOrDefault();
            var dir = (target != null ? target.position : Wander()) - transform.position;
            dir.y = 0;
            transform.position += dir.normalized * MoveSpeed * Time.deltaTime;
        }

        // With nothing left to chase, it heads for a random building's place in the city, and for
        // another once there, until BuildingPool gives it something.
        private Vector3 Wander()
        {
            var dir = _wanderPoint - transform.position;
            dir.y = 0;
            if (dir.magnitude < 1)
            {
                var buildings = SceneMgr.Instance.Buildings;
                _wanderPoint = buildings.GetChild(Random.Range(0, buildings.childCount)).position;
            }
            return _wanderPoint;
        }
    }
}
