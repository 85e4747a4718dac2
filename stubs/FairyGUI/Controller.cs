// Stand-in for FairyGUI's Controller: a named page switch of a component.
namespace FairyGUI
{
    public class Controller
    {
        public string name;

        public int selectedIndex;
    }
}
