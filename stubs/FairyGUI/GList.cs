// Stand-in for FairyGUI's GList: a component whose children are items built from one item view.
namespace FairyGUI
{
    public delegate void ListItemRenderer(int index, GObject item);

    public class GList : GComponent
    {
        internal string itemFolder;
        internal string itemView;

        public ListItemRenderer itemRenderer;

        // Keeps the existing items (and their tap callbacks), adds or removes at the end, then renders each.
        public int numItems
        {
            set
            {
                while (children.Count < value)
                {
                    AddChild(UIView.Load(itemFolder, itemView));
                }
                while (children.Count > value)
                {
                    children[children.Count - 1].parent = null;
                    children.RemoveAt(children.Count - 1);
                }
                if (itemRenderer != null)
                {
                    for (int i = 0; i < value; i++)
                    {
                        itemRenderer(i, children[i]);
                    }
                }
            }
        }
    }
}
