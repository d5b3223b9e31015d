using System;

namespace Dorvitec.Core
{
    public static class Reflect
    {
        /// <summary>
        /// Makes an instance with the type's parameterless constructor, public or not.
        /// </summary>
        public static object Construct(Type type)
        {
            return Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// The value of a public property, or null when the object has no such property.
        /// </summary>
        public static object GetPropertyValue(object obj, string name)
        {
            var prop = obj?.GetType().GetProperty(name);
            return prop?.GetValue(obj, null);
        }
    }
}
