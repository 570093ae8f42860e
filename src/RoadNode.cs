/*
 * One cell of the road grid at (x, y). Awake maps each child RoadPart by its roadPartType, hides
 * the node's mesh, and derives from roadNodeType which of the four directions Z, n_Z, X and n_X
 * lead out of the cell. CarMapManager reads those through GetCanMoveArray, turns a direction into
 * a target part with GetRandomPartForDir when entering a neighbour or with GetNextPartForDir when
 * turning in place, and GetNodeTargetPos gives a part's world position.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadNode : MonoBehaviour
{
    public enum ERoadNodeType
    {
        中 = 0,
        上,
        下,
        左,
        右,
        左上,
        左下,
        右上,
        右下
    }
    public int x;
    public int y;
    public ERoadNodeType roadNodeType;

    /// <summary>
    /// Keyed by part type; Add throws ArgumentException if two child parts share a type, and
    /// GetNodeTargetPos throws KeyNotFoundException for a type with no child.
    /// </summary>
    private Dictionary<ERoadPartType, RoadPart> nodeDict;

    /// <summary>
    /// Open by default; SetMoveDir overwrites all four in Awake.
    /// </summary>
    private bool to_Z = true;
    private bool to_n_Z = true;
    private bool to_X = true;
    private bool to_n_X = true;

    private void Awake()
    {
        nodeDict = new Dictionary<ERoadPartType, RoadPart>();
        RoadPart[] array = GetComponentsInChildren<RoadPart>();
        foreach (RoadPart part in array)
        {
            nodeDict.Add(part.roadPartType, part);
        }

        // Needs a MeshRenderer on the node, or this line throws.
        GetComponent<MeshRenderer>().enabled = false;
        SetMoveDir();
    }

    public Vector3 GetNodeTargetPos(ERoadPartType type)
    {
        return nodeDict[type].transform.position;
    }

    public EDirection[] GetCanMoveArray()
    {
        // Order is Z, n_Z, X, n_X; a 中 node returns all four.
        List<EDirection> list = new List<EDirection>();

        if (to_Z)
        {
            list.Add(EDirection.Z);
        }

        if (to_n_Z)
        {
            list.Add(EDirection.n_Z);
        }

        if (to_X)
        {
            list.Add(EDirection.X);
        }

        if (to_n_X)
        {
            list.Add(EDirection.n_X);
        }

        return list.ToArray();
    }

    public ERoadPartType GetNextPartForDir(EDirection dir)
    {
        // Fixed mapping used when no node lies in the chosen direction: the car stays here and
        // moves to this part, such as Node01 for Z.
        switch (dir)
        {
            case EDirection.Z:
                return ERoadPartType.Node01;
            case EDirection.n_Z:
                return ERoadPartType.Node10;
            case EDirection.X:
                return ERoadPartType.Node11;
            case EDirection.n_X:
                return ERoadPartType.Node00;
            default:
                return ERoadPartType.Node00;
        }
    }

    //拐弯
    public ERoadPartType GetRandomPartForDir(EDirection dir)
    {
        // Chooses one of the two parts for the entered direction, dropping one for certain corner
        // types, so the list holds one or two items. Example: entering a 右上 node along X leaves
        // only Node10.
        List<ERoadPartType> list = new List<ERoadPartType>();

        switch (dir)
        {
            case EDirection.Z:
                if (roadNodeType != ERoadNodeType.左上)
                {
                    list.Add(ERoadPartType.Node01);
                }
                list.Add(ERoadPartType.Node11);
                break;
            case EDirection.n_Z:
                list.Add(ERoadPartType.Node00);
                if (roadNodeType != ERoadNodeType.右下)
                {
                    list.Add(ERoadPartType.Node10);
                }
                break;
            case EDirection.X:
                list.Add(ERoadPartType.Node10);
                if (roadNodeType != ERoadNodeType.右上)
                {
                    list.Add(ERoadPartType.Node11);
                }
                break;
            case EDirection.n_X:
                if (roadNodeType != ERoadNodeType.左下)
                {
                    list.Add(ERoadPartType.Node00);
                }
                list.Add(ERoadPartType.Node01);
                break;
        }

        // Picks a uniform index; for the four directions the list holds at least one item.
        return list[Random.Range(0, list.Count)];
    }
    void SetMoveDir()
    {
        // Each corner type closes two directions and each edge type one; 左上 closes Z and n_X,
        // leaving n_Z and X. A value not listed here keeps all four open.
        switch (roadNodeType)
        {
            case ERoadNodeType.中:
                to_Z = true;
                to_n_Z = true;
                to_X = true;
                to_n_X = true;
                break;
            case ERoadNodeType.上:
                to_Z = false;
                to_n_Z = true;
                to_X = true;
                to_n_X = true;
                break;
            case ERoadNodeType.下:
                to_Z = true;
                to_n_Z = false;
                to_X = true;
                to_n_X = true;
                break;
            case ERoadNodeType.左:
                to_Z = true;
                to_n_Z = true;
                to_X = true;
                to_n_X = false;
                break;
            case ERoadNodeType.右:
                to_Z = true;
                to_n_Z = true;
                to_X = false;
                to_n_X = true;
                break;
            case ERoadNodeType.左上:
                to_Z = false;
                to_n_Z = true;
                to_X = true;
                to_n_X = false;
                break;
            case ERoadNodeType.左下:
                to_Z = true;
                to_n_Z = false;
                to_X = true;
                to_n_X = false;
                break;
            case ERoadNodeType.右上:
                to_Z = false;
                to_n_Z = true;
                to_X = false;
                to_n_X = true;
                break;
            case ERoadNodeType.右下:
                to_Z = true;
                to_n_Z = false;
                to_X = false;
                to_n_X = true;
                break;
        }
    }

}
