/*
 * Marks a serialized field that is shown for watching only and set by code, never by hand.
 */
using System;

namespace Assets.Scripts.Utils.Annotations
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}
