// Stand-in for FairyGUI's GObject: the base of every UI object (name, place, size, visibility, tap).
using System;

namespace FairyGUI
{
    public class GObject
    {
        internal GComponent parent;
        internal GGroup group;
        internal Controller controller;
        internal int[] pages;

        public GObject()
        {
            visible = true;
            onClick = new EventListener();
        }

        public string name { get; set; }

        public bool visible { get; set; }

        public float y { get; set; }

        public float height { get; set; }

        public EventListener onClick { get; private set; }

        public GComponent asCom
        {
            get { return this as GComponent; }
        }

        public GButton asButton
        {
            get { return this as GButton; }
        }

        public GLoader asLoader
        {
            get { return this as GLoader; }
        }

        public GTextField asTextField
        {
            get { return this as GTextField; }
        }

        public GProgressBar asProgress
        {
            get { return this as GProgressBar; }
        }

        public GGroup asGroup
        {
            get { return this as GGroup; }
        }

        public GImage asImage
        {
            get { return this as GImage; }
        }

        public GList asList
        {
            get { return this as GList; }
        }

        // What the player sees: visible, its group shown, its page selected, and its parent (or panel) shown.
        internal bool shown
        {
            get
            {
                if (!visible || (group != null && !group.shown))
                {
                    return false;
                }
                if (pages != null && Array.IndexOf(pages, controller.selectedIndex) < 0)
                {
                    return false;
                }
                if (parent != null)
                {
                    return parent.shown;
                }
                GComponent root = this as GComponent;
                return root != null && root.panel != null && root.panel.gameObject.activeInHierarchy;
            }
        }
    }
}
