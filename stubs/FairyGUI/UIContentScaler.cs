// Stand-in for FairyGUI's UIContentScaler: only its ScreenMatchMode enum is used.
namespace FairyGUI
{
    public static class UIContentScaler
    {
        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            MatchWidth,
            MatchHeight
        }
    }
}
