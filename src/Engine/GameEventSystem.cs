using System.Collections.Generic;


namespace ObmeDor.Engine
{
    /// <summary>
    /// Register events through RegisterEvent before constructing an instance. Each instance copies
    /// the static list at construction, so names registered later are silently ignored by
    /// AddEventListener and PostEvent.
    /// </summary>
    public class GameEventSystem
    {
        public delegate void EventFunction(string args);
        
        // static map of all registered events
        static List<string> registeredEvents = new List<string>();

        Dictionary<string, List<EventFunction>> eventDict;

        // constructor
        public GameEventSystem()
        {
            eventDict = new Dictionary<string,List<EventFunction>>();

            for (int i = 0; i < registeredEvents.Count; i++)
            {
                // Registering the same name twice makes Dictionary.Add throw ArgumentException
                // here.
                eventDict.Add(registeredEvents[i], new List<EventFunction>());
            }
        }

        /// <summary>
        /// Returns the name so a static field can be initialised with it.
        /// </summary>
        public static string RegisterEvent(string eventName)
        {
            registeredEvents.Add(eventName);
            return eventName;
        }

        
        public void Reset()
        {
        }
        

        // when this is called the event functions are called with the passed args string
        public void PostEvent(string eventName, string args)
        {
            List<EventFunction> listeners;
            // get the dictionary of event listeners
            if (eventDict.TryGetValue(eventName, out listeners))
            {
                // A copy is looped, so a listener that removes itself does not skip the next one.
                listeners = new List<EventFunction>(listeners);
                // loop through and call their listener function
                for (int i = 0; i < listeners.Count; i++)
                {
                    // Listeners run in the order they were added. Posting an unknown name does
                    // nothing.
                    listeners[i](args);
                }
            }
        }

        public void AddEventListener(string eventName, EventFunction listenerFunction)
        {
            List<EventFunction> listeners;
            if (eventDict.TryGetValue(eventName, out listeners))
            {
                // Adding the same function twice makes it run twice per post.
                listeners.Add(listenerFunction);
            }
        }

        public void RemoveEventListener(string eventName, EventFunction listenerFunction)
        {
            List<EventFunction> listeners;
            if (eventDict.TryGetValue(eventName, out listeners))
            {
                for (int i = 0; i < listeners.Count; i++)
                {
                    listeners.Remove(listenerFunction);
                }
            }
        }
    }
}
