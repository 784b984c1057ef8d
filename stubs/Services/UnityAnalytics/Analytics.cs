// Stand-in for Unity Analytics (UnityEngine.Analytics): the game imports the namespace but sends nothing
// through it; CustomEvent only records, so the namespace exists with its best-known call.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<string> RecordedEvents = new List<string>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            RecordedEvents.Add(customEventName);
        }
    }
}
