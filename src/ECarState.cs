/// <summary>
/// Four car states; Empty is 0, so it is what an unset ECarState field holds.
/// </summary>
public enum ECarState
{
    Empty,
    Idle,
    FindWay,
    Run
}
