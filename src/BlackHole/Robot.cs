using System.Linq;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// A computer hole: it heads for the nearest building it can swallow.
    /// </summary>
    public class Robot : BasePlayer
    {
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
                ChaseBuildings = BuildingPool.GetEateBuildings(HoleLevel);
            }
            var target = ChaseBuildings.OrderBy(b => Vector3.Distance(b.position, transform.position)).FirstOrDefault();
            if (target == null)
            {
                return;
            }

            var dir = target.position - transform.position;
            dir.y = 0;
            transform.position += dir.normalized * MoveSpeed * Time.deltaTime;
        }
    }
}
