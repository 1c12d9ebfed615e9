/*
 * Fetches home properties from the data layer, either every property or only those of one type.
 * Each label is then passed through StringFormatter.ResolveName and overwritten before the list is
 * returned.
 */
using System.Collections.Generic;
using Evtaria.Models.PageFrame;
using Evtaria.DataAccess.EA.PageFrame;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// manage HomeProperties
    /// </summary>
    public class HomePropertiesManager
    {
        public static List<HomePropertyInfo> GetProperties(HomePropertyTypes propertyType)
        {
            List<HomePropertyInfo> properties = HomePropertiesDataManager.GetProperties(propertyType);
            foreach (HomePropertyInfo property in properties)
            {                
                // The resolved text replaces the label on the objects in the returned list; an
                // empty list from the data layer comes back empty.
                property.Label = StringFormatter.ResolveName(property.Label);
            }
            return properties;
        }
        /// <summary>
        /// Same label resolution as the typed overload, applied to properties of every type.
        /// </summary>
        public static List<HomePropertyInfo> GetProperties()
        {
            List<HomePropertyInfo> properties = HomePropertiesDataManager.GetProperties();
            foreach (HomePropertyInfo property in properties)
            {
                property.Label = StringFormatter.ResolveName(property.Label);
            }
            return properties;
        }
    }
}
