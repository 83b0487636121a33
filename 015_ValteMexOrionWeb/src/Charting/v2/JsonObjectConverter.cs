/*
 * Lets JavaScriptSerializer write a JsonObject as its underlying dictionary. The conversion runs
 * in one direction only, from object to JSON.
 */
namespace ValteMex.Orion.Web.Charting.v2
{
    using System;
    using System.Collections.Generic;
    using System.Web.Script.Serialization;

    public class JsonObjectConverter : JavaScriptConverter
    {
        public override IEnumerable<Type> SupportedTypes
        {
            get
            {
                return new[] { typeof(JsonObject) };
            }
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            var typedObject = obj as JsonObject;
            // Any object that is not a JsonObject yields null instead of a dictionary.
            if (typedObject == null)
            {
                return null;
            }

            return typedObject.Dictionary;
        }

        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            // Reading JSON back into a JsonObject is not handled, so every call throws.
            throw new NotSupportedException();
        }
    }
}
