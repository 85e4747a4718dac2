// Stand-in for FairyGUI's UIPanel: the component that puts a view on screen, plus the host's look at what is shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FairyGUI
{
    public class UIPanel : UnityEngine.MonoBehaviour
    {
        static List<UIPanel> panels = new List<UIPanel>();

        public string packageName;
        public string componentName;

        GComponent _ui;

        // Built on first use from Assets/Resources/UI/<packageName>/<componentName>.xml.
        public GComponent ui
        {
            get
            {
                if (_ui == null)
                {
                    // Unlike FairyGUI, where the view is created from an added package, the view
                    // here is read from a plain XML file the first time ui is read.
                    _ui = (GComponent)UIView.Load(Path.Combine(UnityEngine.Application.dataPath, "Resources", "UI", packageName), componentName);
                    _ui.panel = this;
                }
                return _ui;
            }
        }

        void Awake()
        {
            panels.Add(this);
        }

        // The live panels whose GameObject is active in hierarchy, in the order they were created.
        internal static List<UIPanel> ShownPanels()
        {
            panels.RemoveAll(panel => panel == null);
            return panels.FindAll(panel => panel.gameObject.activeInHierarchy);
        }

        // "btn_win" or "list_0/2/btn_buy": a name is searched depth-first among shown objects, a number picks a child by index.
        internal static GObject FindShown(string path)
        {
            string[] parts = path.Split('/');
            foreach (UIPanel panel in ShownPanels())
            {
                GComponent root = panel.ui;
                GObject found = root.shown ? Search(root, parts, 0) : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GObject Search(GComponent com, string[] parts, int i)
        {
            foreach (GObject child in com.children)
            {
                if (!child.shown)
                {
                    continue;
                }
                // A matching name must also resolve the rest of the path; if it does not, the
                // search goes on inside that child at the same step, so a deeper object with the
                // same name can still match.
                GObject found = child.name == parts[i] ? Resolve(child, parts, i + 1) : null;
                if (found == null && child is GComponent)
                {
                    found = Search((GComponent)child, parts, i);
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GObject Resolve(GObject obj, string[] parts, int i)
        {
            if (i == parts.Length)
            {
                return obj;
            }
            GComponent com = obj as GComponent;
            if (com == null)
            {
                return null;
            }
            int index;
            if (!int.TryParse(parts[i], out index))
            {
                return Search(com, parts, i);
            }
            // A number counts hidden children too, so 2 is the third child even when an earlier
            // one is hidden; a hidden target ends the path with null.
            if (index < 0 || index >= com.children.Count || !com.children[index].shown)
            {
                return null;
            }
            return Resolve(com.children[index], parts, i + 1);
        }

        // "[UIMain] c_state=1", then a line per shown object, two spaces deeper per level; groups get no line.
        internal void Print(TextWriter w)
        {
            StringBuilder header = new StringBuilder("[" + componentName + "]");
            foreach (Controller controller in ui.controllers)
            {
                header.Append(" " + controller.name + "=" + controller.selectedIndex);
            }
            w.WriteLine(header);
            if (ui.shown)
            {
                PrintChildren(w, ui, 1);
            }
        }

        static void PrintChildren(TextWriter w, GComponent com, int depth)
        {
            for (int i = 0; i < com.children.Count; i++)
            {
                GObject child = com.children[i];
                if (!child.shown || child is GGroup || (com is GButton && IsTitle(child)))
                {
                    continue;
                }
                string index = com is GList ? "[" + i + "] " : "";
                w.WriteLine(new string(' ', 2 * depth) + index + child.name + Describe(child));
                if (child is GComponent)
                {
                    PrintChildren(w, (GComponent)child, depth + 1);
                }
            }
        }

        static bool IsTitle(GObject obj)
        {
            return obj.name == "title" && obj is GTextField;
        }

        static string Describe(GObject obj)
        {
            if (obj is GTextField)
            {
                return ": \"" + ((GTextField)obj).text + "\"";
            }
            if (obj is GProgressBar)
            {
                return " value=" + (long)Math.Round(((GProgressBar)obj).value, MidpointRounding.AwayFromZero);
            }
            if (obj is GLoader && !string.IsNullOrEmpty(((GLoader)obj).icon))
            {
                return " icon=" + ((GLoader)obj).icon;
            }
            GObject title = obj is GButton ? ((GButton)obj).GetChild("title") : null;
            if (title != null && IsTitle(title) && title.shown)
            {
                return ": \"" + ((GTextField)title).text + "\"";
            }
            return "";
        }
    }
}
