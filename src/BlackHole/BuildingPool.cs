/*
 * Keeps shared static lists of buildings that holes may eat. InitPool fills the buffer from a
 * scene scan, holes remove what they eat through RemoveBuilding, and GetEatableBuildings filters
 * the buffer by level for chase targets. The lists are shared by every caller in the scene.
 */
using DG.Tweening;
using KEngine;
using System.Collections.Generic;
using UnityEngine;

namespace BlackHole
{
    public class BuildingPool
    {
        /// <summary>
        /// Holds only transforms tagged "building" that carry a BoxCollider.
        /// </summary>
        static List<Transform> BuildingBuffer = new List<Transform>();
        public static List<Transform> LockBuildings = new List<Transform>();

        public static void InitPool(Transform[] array)
        {
            BuildingBuffer.Clear();
            LockBuildings.Clear();
            foreach (var item in array)
            {
                // Objects without the tag or a BoxCollider are never pooled, so they are never
                // offered as targets.
                if (item.tag != "building")
                {
                    continue;
                }
                if (item.gameObject.GetComponent<BoxCollider>() == null)
                {
                    continue;
                }
                BuildingBuffer.Add(item);
            }
            Log.Warning("count: " + BuildingBuffer.Count);
        }

        public static List<Transform> GetEatableBuildings(int level)
        {
            // Entries whose objects are active again are removed; the i-- keeps the index on the
            // element that shifted into the removed slot.
            for (int i = 0; i < LockBuildings.Count; i++)
            {
                if (LockBuildings[i].gameObject.activeInHierarchy)
                {
                    LockBuildings.RemoveAt(i);
                    i--;
                }
            }

            var buildings = new List<Transform>();
            // Objects without a BaseBuilding are skipped, even though they are pooled.
            foreach (var item in BuildingBuffer)
            {
                var script = item.GetComponent<BaseBuilding>();
                if (script == null)
                {
                    continue;
                }

                // A building qualifies when its level is at most the hole's level, it is active,
                // and it sits below a height of 1. Example: a level 2 hole accepts grounded levels
                // 0 to 2 but not a raised piece.
                if (script.Level <= level && item.gameObject.activeInHierarchy)
                {
                    if (item.position.y < 1)
                    {
                        buildings.Add(item);
                    }
                }
            }

            return buildings;
        }

        public static void RemoveBuilding(Transform tr)
        {
            if (BuildingBuffer.Contains(tr))
            {
                BuildingBuffer.Remove(tr);
            }
        }
    }

}
