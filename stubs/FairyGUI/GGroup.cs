// Stand-in for FairyGUI's GGroup: its members are siblings naming it; hiding it hides them.
namespace FairyGUI
{
    public class GGroup : GObject
    {
    }
}
