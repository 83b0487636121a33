/*
 * Gets and sets public properties by name through reflection, looking them up on the instance's
 * runtime type, or on T for GetProperty.
 */
using System;
using System.Reflection;

namespace ValteMex.IPAM.Common
{
    public static class ReflectionHelper
    {
        public static void SetPropertyValue(object instance, string propertyName, object value)
        {
            // Lookup is case-sensitive and uses the runtime type, so a property declared only on a
            // derived class is still found.
            PropertyInfo prop = instance.GetType().GetProperty(propertyName);
            prop.SetValue(instance, value, null);
        }

        public static object GetPropertyValue(object instance, string propertyName)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentException("propertyName");

            PropertyInfo info = instance.GetType().GetProperty(propertyName);
            object result = info.GetValue(instance, null);
            return result;
        }

        

        public static PropertyInfo GetProperty<T>(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentException("propertyName");

            // Returns null when T has no public property with this name.
            PropertyInfo info = typeof(T).GetProperty(propertyName);
            return info;
        }
    }
}
