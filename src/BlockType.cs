/// <summary>
/// Sets a level block's kind: Scenes names a Bounce block "Bounce" and any other "Block".
/// </summary>
public enum BlockType
{
    Normal,
    Bounce
}
