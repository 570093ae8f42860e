/*
 * Destroys any object entering this trigger whose name contains any entry of garbageNameSet,
 * logging each entry in green. An empty set destroys nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class HoleGarbageCollect : MonoBehaviour {

    public List<string> garbageNameSet = new List<string>();

	void OnTriggerEnter(Collider c)
    {
        Debug.Log("<color=green>" + c.name + " in.</color>");
        if (IsInTriggerList(c.name))
        {
            Destroy(c.gameObject);
        }
    }

    void OnTriggerStay(Collider c)
    {

    }
    void OnTriggerExit(Collider c)
    {

    }

    bool IsInTriggerList(string garbageName)
    {
        for(var i = 0; i < garbageNameSet.Count; i++)
        {
            // Matching is by substring, so an entry matches any name that contains it.
            if (garbageName.Contains(garbageNameSet[i]))
            {
                return true;
            }
        }
        return false;
    }
}
