namespace Zentabex
{
    /// <summary>
    /// Look of a stage. The names must equal the theme strings in the stage and theme tables.
    /// </summary>
    public enum StageTheme
    {
        grass,
        cave
    }
}
