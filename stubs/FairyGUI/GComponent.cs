// Stand-in for FairyGUI's GComponent: an object holding children and controllers.
using System.Collections.Generic;

namespace FairyGUI
{
    public class GComponent : GObject
    {
        internal readonly List<GObject> children = new List<GObject>();
        internal readonly List<Controller> controllers = new List<Controller>();
        internal UIPanel panel;

        public GObject GetChild(string name)
        {
            return children.Find(child => child.name == name);
        }

        public GObject GetChildAt(int index)
        {
            return children[index];
        }

        public Controller GetController(string name)
        {
            return controllers.Find(controller => controller.name == name);
        }

        internal void AddChild(GObject child)
        {
            child.parent = this;
            children.Add(child);
        }
    }
}
