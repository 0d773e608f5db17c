/*
 * Marker attribute with no data, used to tag analytics event-id constants.
 */
using System;

namespace Components.Analitycs
{
    public class EventIdAttribute : Attribute
    {

    }
}
