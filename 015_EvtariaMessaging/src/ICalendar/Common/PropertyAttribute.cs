/*
 * Custom attribute holding a name and an optional default value string, both settable after
 * construction.
 */
using System;
namespace Evtaria.Messaging.ICalendar.Common
{
    public class PropertyAttribute : Attribute
    {
        public string Name { get; set; }
        public string DefaultValue { get; set; }

        /// <summary>
        /// Chains to the two-argument constructor, so DefaultValue is left null.
        /// </summary>
        public PropertyAttribute( string strName ) : this( strName, null )
        {
        }

        public PropertyAttribute( string strName, string strDefaultValue )
        {
            this.Name = strName;
            this.DefaultValue = strDefaultValue;
        }
    }
}
