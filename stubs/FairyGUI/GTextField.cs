// Stand-in for FairyGUI's GTextField: a line of text.
namespace FairyGUI
{
    public class GTextField : GObject
    {
        public string text { get; set; }
    }
}
