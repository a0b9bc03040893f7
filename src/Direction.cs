/// <summary>
/// Facings and hit directions; None means a hit pushes nowhere.
/// </summary>
public enum Direction
{
    None,
    Up,
    Right,
    Down,
    Left,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight,
    Random
}
