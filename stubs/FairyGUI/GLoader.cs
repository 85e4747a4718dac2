// Stand-in for FairyGUI's GLoader: shows the resource its icon URL names.
namespace FairyGUI
{
    public class GLoader : GObject
    {
        public string icon { get; set; }
    }
}
