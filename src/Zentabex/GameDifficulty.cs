/*
 * Two name sets share values 1 to 3: normal equals EASY, nightmare NORMAL.
 */
namespace Zentabex
{
    public enum GameDifficulty
    {
        normal = 1,
        nightmare = 2,
        hell = 3,
        EASY = 1,
        NORMAL = 2,
        HARD = 3
    }
}
