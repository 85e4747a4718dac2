// Stand-in for FairyGUI's EventListener: the callbacks of one event (here a tap).
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void EventCallback0();

    public class EventListener
    {
        readonly List<EventCallback0> callbacks = new List<EventCallback0>();

        public bool isEmpty
        {
            get { return callbacks.Count == 0; }
        }

        public void Add(EventCallback0 callback)
        {
            if (!callbacks.Contains(callback))
            {
                callbacks.Add(callback);
            }
        }

        // Runs the callbacks in the order they were added; ones added meanwhile wait for the next call.
        internal void Call()
        {
            foreach (EventCallback0 callback in callbacks.ToArray())
            {
                callback();
            }
        }
    }
}
