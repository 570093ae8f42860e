/// <summary>
/// 行进方向: along z, against z, along x, against x.
/// </summary>
public enum EDirection
{
    Z,
    n_Z,
    X,
    n_X
}
