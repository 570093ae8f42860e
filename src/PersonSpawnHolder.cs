/*
 * Uses its child transforms as one shared route and keeps up to one person alive on it. Start
 * reads and hides the children, then spawns the first person; Update spawns a replacement
 * spawnWaitTime seconds after the current one is gone. Each person gets a BaseBuilding component
 * and is parented under CarMapManager.Instance.personParent.
 */
using BlackHole;
using System.Collections.Generic;
using UnityEngine;

public class PersonSpawnHolder : MonoBehaviour
{
    public PersonActor[] prefabArray;
    private PersonActor m_target;
    public bool isEnable = true;
    public bool isLoopSpawn = true;
    public float spawnWaitTime = 3.0f;
    private float addTime;
    List<Vector3> posList = new List<Vector3>();

    private void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i);
            t.gameObject.SetActive(false);
            var pos = t.position;
            // Waypoints are flattened to height 0.
            pos.y = 0;
            posList.Add(pos);
        }

        // With no children there is no route, so the holder disables itself and marks its name.
        if (posList == null || posList.Count == 0)
        {
            Debug.LogError(transform.name + " -- error");
            transform.name = transform.name + " -- error";
            isEnable = false;
            return;
        }

        m_target = CreatePerson();
        if (m_target != null)
        {
            if(m_target.GetComponent<BaseBuilding>() == null)
            {
                m_target.gameObject.AddComponent<BaseBuilding>();
            }
            m_target.Initialize(posList);
            m_target.transform.SetParent(CarMapManager.Instance.personParent);
        }


    }

    private void Update()
    {
        if (!isEnable) return;
        if (!isLoopSpawn) return;

        // A destroyed person compares as null, which starts the wait for a replacement.
        if (m_target != null) return;
        addTime += Time.deltaTime;
        if(addTime > spawnWaitTime)
        {
            // The timer resets even when no person is made, so a null prefab pick simply retries
            // after another wait.
            addTime = 0;

            m_target = CreatePerson();
            if (m_target != null)
            {
                if (m_target.GetComponent<BaseBuilding>() == null)
                {
                    m_target.gameObject.AddComponent<BaseBuilding>();
                }
                m_target.Initialize(posList);
                m_target.transform.SetParent(CarMapManager.Instance.personParent);
            }
        }
    }

    PersonActor CreatePerson()
    {
        if (prefabArray.Length == 0) return null;
        // The integer Range excludes its maximum, so any element can be picked.
        var personPrefab = prefabArray[UnityEngine.Random.Range(0,prefabArray.Length)];
        if (personPrefab != null)
        {
            return Instantiate<PersonActor>(personPrefab);
        }
        return null;
    }
}
