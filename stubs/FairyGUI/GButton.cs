// Stand-in for FairyGUI's GButton: a tappable component; its child text field "title" is its label.
namespace FairyGUI
{
    public class GButton : GComponent
    {
    }
}
