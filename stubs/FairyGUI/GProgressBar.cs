// Stand-in for FairyGUI's GProgressBar: a bar showing a value.
namespace FairyGUI
{
    public class GProgressBar : GObject
    {
        public double value { get; set; }
    }
}
