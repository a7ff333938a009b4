/*
 * Named integer focus policies, from NoFocus (0) to WheelFocus (15).
 */
namespace QuameDex
{
    public enum FocusPolicy
    {
        NoFocus = 0,
        TabFocus = 1,
        ClickFocus = 2,
        StrongFocus = 11,
        WheelFocus = 15
    }
}
