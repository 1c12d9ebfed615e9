using System;

namespace Evtaria.Modules
{
	/// <summary>
	/// AttributeClass for the custom attribute 'ConfigurationRefList'
	/// </summary>
	/// <remarks>
	/// Can be used on a property which returns an ArrayList. Will be filled by the framework with a list of configured items
    /// Example:
    ///  
    ///     // in ConfigurationItem class:
    ///     [ConfigurationRefList(ListName="FilterControl", ForeignKeyParam="FilterControl_ID")]
    ///     System.Collections.ArrayList FilterControls
    ///         {
    ///           get { return m_List }
    ///         }
    /// 
    ///    // if the DB config load is initialized, the Framework will ask the following database to provide the list elements for [ConfigurationRefList(ListName="FilterControl", ForeignKeyParam="FilterControl_ID")]
    ///
    ///    SELECT * FROM [FilterControl] WHERE Delitem = 0 AND [FilterControl_ID] = ?
    /// </remarks>
	public class ConfigurationRefList : Attribute
	{
        /// <summary>
        /// Names the table the list elements are read from; ForeignKeyParam names the column
        /// matched against the owning object's key.
        /// </summary>
        public string ListName { get; set; } = "";
        public string ForeignKeyParam { get; set; }
	}
}
