/*
 * Four languages; english is 0, the enum's default.
 */
namespace Zentabex
{
    public enum LanguageType
    {
        english,
        korean,
        japanese,
        chinese
    }
}
