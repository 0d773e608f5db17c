/*
 * Collects the values of a type's public fields that carry attribute T, each cast to TR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Utils
{
    public class ReflectionUtility
    {
        public ReflectionUtility()
        {

        }

        public static List<TR> GetFieldValuesByCustomAttribute<T,TR>(Type container)
        {
            // Values are read with container as the target, which reflection ignores for static
            // fields; a value not castable to TR throws.
            return container.GetFields().Where(field => Attribute.IsDefined(field, typeof(T))).Select(x => (TR)x.GetValue(container)).ToList();
        }
    }
}
