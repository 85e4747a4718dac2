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
            foreach (GObject child in children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public GObject GetChildAt(int index)
        {
            return children[index];
        }

        public Controller GetController(string name)
        {
            foreach (Controller controller in controllers)
            {
                if (controller.name == name)
                {
                    return controller;
                }
            }
            return null;
        }

        internal void AddChild(GObject child)
        {
            child.parent = this;
            children.Add(child);
        }
    }
}
