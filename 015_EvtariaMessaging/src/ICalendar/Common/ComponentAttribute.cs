/*
 * Custom attribute holding one settable name string, assigned by its constructor.
 */
using System;

namespace Evtaria.Messaging.ICalendar.Common
{
    public class ComponentAttribute : Attribute
    {
        public string Name { get; set; }

        public ComponentAttribute( string strName )
        {
            this.Name = strName;
        }
    }
}
