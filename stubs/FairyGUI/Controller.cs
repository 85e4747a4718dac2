// Stand-in for FairyGUI's Controller: a named page switch of a component.
using System;

namespace FairyGUI
{
    public class Controller
    {
        int _selectedIndex;

        internal Controller(string name, int pageCount, int selectedIndex)
        {
            this.name = name;
            this.pageCount = pageCount;
            this.selectedIndex = selectedIndex;
        }

        public string name { get; private set; }

        public int pageCount { get; private set; }

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < 0 || value >= pageCount)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "controller " + name + " has " + pageCount + " pages");
                }
                _selectedIndex = value;
            }
        }
    }
}
