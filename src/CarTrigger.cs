/*
 * Stops a car's AI while one or more live holes of at least minHoleLevel overlap it and starts it
 * again when the list empties. Enter adds holes through BasePlayer and exit removes them through
 * Player or Robot by layer. Both handlers read the layer of the collider's parent.
 */
using BlackHole;
using System.Collections.Generic;
using UnityEngine;
using KEngine;

[RequireComponent(typeof(CarActor))]
public class CarTrigger : MonoBehaviour
{
    /// <summary>
    /// Holes below this level do not stop the car.
    /// </summary>
    public int minHoleLevel = 2;

    public List<int> triggerLayerList = new List<int>{ 10, 11, 12, 13, 14, 15, 16 };

    protected CarActor _actor;

    protected List<BasePlayer> hitHoles = new List<BasePlayer>();

    void Awake()
    {
        _actor = GetComponent<CarActor>();
    }
    void OnTriggerEnter(Collider c)
    {
        // The collider is expected to have a parent whose GameObject holds the player script.
        var go = c.transform.parent.gameObject;
        var layer = go.layer;
        if (IsInTriggerList(layer))
        {
            var r = go.GetComponent<BasePlayer>();
            if (r == null) return;

            if (r.IsDead) return;
            if (r.HoleLevel >= minHoleLevel)
            {// hit the player
                hitHoles.Add(r);
                _actor.StopAI();
            }
        }
    }

    void OnTriggerStay(Collider c)
    {

    }
    void OnTriggerExit(Collider c)
    {
        var go = c.transform.parent.gameObject;
        var layer = c.transform.parent.gameObject.layer;
        if (IsInTriggerList(layer))
        {
            BasePlayer r = null;
            // Layer 10 is looked up as a Player and every other listed layer as a Robot.
            if (layer == 10)
            {
                r = go.GetComponent<Player>();
            }
            else
            {
                r = go.GetComponent<Robot>();
            }

            if (hitHoles.Contains(r))
            {
                hitHoles.Remove(r);
            }

            // AI restarts on any exit from a listed layer that leaves the list empty, even for a
            // hole that never stopped it.
            if (hitHoles.Count == 0)
            {
                _actor.StartAI();
            }
            
        }
    }

    bool IsInTriggerList(int layer)
    {
        return triggerLayerList.Contains(layer);
    }
}
