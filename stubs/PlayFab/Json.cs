// Stand-in for PlayFab's PlayFab.Json namespace: JsonObject, the object form of a CloudScript result.
// Reading a missing key gives null.
using System.Collections.Generic;

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object>
    {
        public new object this[string key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
