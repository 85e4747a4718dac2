// Stand-in for FairyGUI's package data (UIPackage.CreateObject): builds an object tree from a plain XML view.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace FairyGUI
{
    internal static class UIView
    {
        // Builds the view <folder>/<view>.xml; the root is named after the view unless it has a name.
        internal static GObject Load(string folder, string view)
        {
            string path = Path.Combine(folder, view + ".xml");
            GObject obj = Build(XDocument.Load(path).Root, folder, path);
            if (obj.name == null)
            {
                obj.name = view;
            }
            return obj;
        }

        static GObject Build(XElement e, string folder, string path)
        {
            GObject obj = Create(e, folder, path);
            obj.name = (string)e.Attribute("name");
            obj.x = Number(e, "x", path);
            obj.y = Number(e, "y", path);
            obj.width = Number(e, "width", path);
            obj.height = Number(e, "height", path);
            GComponent com = obj as GComponent;
            if (com == null || obj is GList)
            {
                if (e.HasElements)
                {
                    throw Error(path, e, "cannot hold elements");
                }
                return obj;
            }
            List<XElement> childElements = new List<XElement>();
            foreach (XElement c in e.Elements())
            {
                if (c.Name.LocalName == "controller")
                {
                    int pageCount = (int)Number(c, "pages", path);
                    com.controllers.Add(new Controller((string)c.Attribute("name"), pageCount, (int)Number(c, "selected", path)));
                }
                else
                {
                    com.AddChild(Build(c, folder, path));
                    childElements.Add(c);
                }
            }
            for (int i = 0; i < childElements.Count; i++)
            {
                Link(com, com.children[i], childElements[i], path);
            }
            return obj;
        }

        static GObject Create(XElement e, string folder, string path)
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
                    return new GLoader { icon = (string)e.Attribute("icon") };
                case "text":
                    return new GTextField { text = (string)e.Attribute("text") ?? "" };
                case "progress":
                    return new GProgressBar { value = Number(e, "value", path) };
                case "list":
                    string item = (string)e.Attribute("item");
                    if (item == null)
                    {
                        throw Error(path, e, "needs an item view");
                    }
                    return new GList { itemFolder = folder, itemView = item };
                default:
                    throw Error(path, e, "is not a known kind");
            }
        }

        // Resolves the child's group="..." and pages="..." (with controller="..." or the first controller).
        static void Link(GComponent com, GObject child, XElement e, string path)
        {
            string groupName = (string)e.Attribute("group");
            if (groupName != null)
            {
                child.group = com.GetChild(groupName) as GGroup;
                if (child.group == null || child.group == child)
                {
                    throw Error(path, e, "names no group " + groupName);
                }
            }
            string pages = (string)e.Attribute("pages");
            if (pages == null)
            {
                return;
            }
            string controllerName = (string)e.Attribute("controller");
            child.controller = controllerName != null ? com.GetController(controllerName) : com.controllers.Count > 0 ? com.controllers[0] : null;
            if (child.controller == null)
            {
                throw Error(path, e, "has pages but no controller");
            }
            string[] parts = pages.Split(',');
            child.pages = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                int page;
                if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out page) || page < 0 || page >= child.controller.pageCount)
                {
                    throw Error(path, e, "has a bad page " + parts[i]);
                }
                child.pages[i] = page;
            }
        }

        static float Number(XElement e, string attribute, string path)
        {
            string s = (string)e.Attribute(attribute);
            float number;
            if (s == null)
            {
                return 0;
            }
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw Error(path, e, "has a bad " + attribute);
            }
            return number;
        }

        static InvalidDataException Error(string path, XElement e, string problem)
        {
            return new InvalidDataException(path + ": <" + e.Name.LocalName + " name=\"" + (string)e.Attribute("name") + "\"> " + problem);
        }
    }
}
