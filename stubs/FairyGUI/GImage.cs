// Stand-in for FairyGUI's GImage: a picture with nothing more than a GObject has.
namespace FairyGUI
{
    public class GImage : GObject
    {
    }
}
