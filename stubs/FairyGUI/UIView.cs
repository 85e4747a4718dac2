// Stand-in for FairyGUI's package data (UIPackage.CreateObject): builds an object tree from a plain XML view.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FairyGUI
{
    internal static class UIView
    {
        // Builds the view <folder>/<view>.xml; the root is named after the view.
        internal static GObject Load(string folder, string view)
        {
            GObject obj = Build(XDocument.Load(Path.Combine(folder, view + ".xml")).Root, folder);
            obj.name = view;
            return obj;
        }

        // The element's name is the kind; nested elements are a component's children and controllers.
        static GObject Build(XElement e, string folder)
        {
            GObject obj = Create(e, folder);
            obj.name = (string)e.Attribute("name");
            if (obj is GComponent com)
            {
                foreach (XElement c in e.Elements("controller"))
                {
                    com.controllers.Add(new Controller { name = (string)c.Attribute("name"), selectedIndex = (int)c.Attribute("selected") });
                }
                foreach (XElement c in e.Elements().Where(c => c.Name != "controller"))
                {
                    com.AddChild(Build(c, folder));
                }
                foreach (XElement c in e.Elements().Where(c => c.Name != "controller"))
                {
                    Link(com, com.GetChild((string)c.Attribute("name")), c);
                }
            }
            return obj;
        }

        static GObject Create(XElement e, string folder)
        {
            switch (e.Name.LocalName)
            {
                case "component":
                    return new GComponent();
                case "button":
                    return new GButton();
                case "image":
                    return new GImage();
                case "group":
                    return new GGroup();
                case "loader":
                    return new GLoader();
                case "text":
                    return new GTextField { text = (string)e.Attribute("text") ?? "" };
                case "progress":
                    return new GProgressBar();
                case "list":
                    return new GList { itemFolder = folder, itemView = (string)e.Attribute("item") };
                default:
                    throw new InvalidDataException("No UI kind " + e.Name.LocalName);
            }
        }

        // group="name": a member of that sibling group; pages="1,2": shown on those pages of the component's
        // first controller, or of the one named by controller="name".
        static void Link(GComponent com, GObject child, XElement e)
        {
            string group = (string)e.Attribute("group");
            string pages = (string)e.Attribute("pages");
            if (group != null)
            {
                child.group = (GGroup)com.GetChild(group);
            }
            if (pages != null)
            {
                string controller = (string)e.Attribute("controller");
                child.controller = controller != null ? com.GetController(controller) : com.controllers[0];
                child.pages = pages.Split(',').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            }
        }
    }
}
