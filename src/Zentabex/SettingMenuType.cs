/*
 * Labels for the setting menu's pages, plus a None value.
 */
namespace Zentabex
{
    public enum SettingMenuType
    {
        None,
        Main,
        Language,
        Control,
        Credit
    }
}
