/// <summary>
/// Why a state changed: by the actor's own AI, or by an outside call such as StopAI.
/// </summary>
public enum ChangeStateReason
{
    Auto,
    Manual
}
