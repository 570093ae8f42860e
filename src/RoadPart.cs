/*
 * Marks a road part by roadPartType for its RoadNode and hides its mesh in Start; GetMoveDirection
 * returns an empty array.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 路面，只记录左右基础前后信息，不用来设置导向
/// </summary>
public class RoadPart : MonoBehaviour
{
    public ERoadPartType roadPartType;

    private void Start()
    {
        GetComponent<MeshRenderer>().enabled = false;
    }

    public EDirection[] GetMoveDirection()
    {
        List<EDirection> list = new List<EDirection>();
        return list.ToArray();
    }
}
