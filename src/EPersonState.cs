/// <summary>
/// Four person states; Empty is 0, so it is what an unset EPersonState field holds.
/// </summary>
public enum EPersonState
{
    Empty,
    Idle,
    Walk,
    Run
}
