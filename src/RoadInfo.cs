using System;
using UnityEngine;
/// <summary>
/// 路口，路段信息块: marks a target as one of a node's four road parts.
/// </summary>
[Serializable]
public class RoadInfo
{
    public RoadNode roadNode;
    public ERoadPartType roadPartType;

    public Vector3 GetInfoPos()
    {
        return roadNode.GetNodeTargetPos(roadPartType);
    }
}
