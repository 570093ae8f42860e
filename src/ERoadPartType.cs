/// <summary>
/// The four road parts of a node: the first digit is the x side (0 minus, 1 plus), the second the z side.
/// </summary>
public enum ERoadPartType
{
    Node00,
    Node01,
    Node10,
    Node11
}
