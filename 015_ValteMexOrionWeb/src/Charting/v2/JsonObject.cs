/*
 * A dynamic object backed by a string-keyed dictionary: setting a member adds or overwrites an
 * entry, and reading a missing member creates and stores an empty nested JsonObject. This lets
 * code write obj.a.b = 1 without declaring a first. JsonList is a list pre-filled with empty
 * objects.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace ValteMex.Orion.Web.Charting.v2
{
    public class JsonObject : DynamicObject
    {
        public IDictionary<string, object> Dictionary { get; private set; }

        public JsonObject()
        {
            Dictionary = new Dictionary<string, object>();
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // A read never fails, so reading a misspelt name also adds an empty entry under that
            // name.
            if (!Dictionary.TryGetValue(binder.Name, out result))
            {
                // when setting a nested property, create the nested object automatically
                Dictionary[binder.Name] = result = new JsonObject();
            }
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            Dictionary[binder.Name] = value;
            return true;
        }

        public class JsonList : List<JsonObject>
        {
            /// <summary>
            /// For example, JsonList(3) starts with three empty objects; 0 gives an empty list.
            /// </summary>
            public JsonList(int initialCount)
            {
                for (var i = 0; i < initialCount; i++)
                {
                    Add();
                }
            }

            public void Add()
            {
                base.Add(new JsonObject());
            }
        }

        public static JsonList CreateJsonArray(int initialCount)
        {
            return new JsonList(initialCount);
        }

        public static JsonList CreateJsonArray()
        {
            return new JsonList(0);
        }
    }
}
