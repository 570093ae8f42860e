/// <summary>
/// 汽车空闲
/// </summary>
public class CarIdleState : CarBaseState
{
}
