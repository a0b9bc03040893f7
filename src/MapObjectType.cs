/// <summary>
/// Codes for what stands on a cell, compared as ints with map.objects.
/// </summary>
public enum MapObjectType
{
    empty = 24,
    player = 25,
    enemy = 26,
    nonstandable = 27,
    standable = 28,
    item = 29,
    craft = 30
}
