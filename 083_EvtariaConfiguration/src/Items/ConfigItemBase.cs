/*
 * Describes one configuration parameter: its name, labels, value type, display format, numeric and
 * length limits, interface and direction filters, and a copy of the raw XML attributes it was read
 * from. The partial class is filled either by Parse from a param element or directly through the
 * settable properties, as the descriptor Add helpers do. ApplicableShowFormat combines ShowFormat
 * with WebShowFormats to pick the visibility that applies.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;

namespace Evtaria.Configuration.Items
{
    [Serializable]
    public partial class ConfigItemBase : IConfigItemMeta
    {
        /// <summary>
        /// Every member has an explicit number, so adding a member leaves the others' values
        /// unchanged; 7, 31 and 37 are unassigned. SetValueType maps only some of these names from
        /// XML text.
        /// </summary>
        public enum ValueTypes
        {
            String = 0,
            Integer = 1,
            Boolean = 2,
            Flags = 3,
            Email = 4,
            OrderedList = 5,
            XML = 6,
            ListRef = 8,
            Double = 9,
            Price = 10,
            DateTime = 11,
            ModuleAddress = 12,
            URL = 13,
            ConnectionString = 14,
            SenderIDList = 15,
            PriceSet = 16,
            List = 17,
            TimeZone = 18,
            ApiKey = 19,
            Time = 20,
            StringList = 21,
            Password = 22,
            PathName = 23,
            SelectListItems = 24,
            SelectListItemsLocaleSupport = 25,
            Hex = 26,
            StatusInfo = 27,
            Button = 28,
            LargeBusinessText = 29,
            Other = 30,
            Checkboxarray = 32,
            DetailsLink = 33,
            Directory = 34,
            Enum = 35,
            File = 36,
            ItemGroup = 38,
            Text = 39,
            UInt = 40,
            ULong = 41,
            XmlInfo = 42,
            vt_button_api_key = 43,
            vt_short = 44,
        };

        /// <summary>
        ///  If this is not 'None' (0), this ConfigParam will only be created if the interface filter matches.
        ///  This flag is combinable (but should use this in a dependant manner), 
        ///  i.e. EnterpriseAlertOperator | EnterpriseAlertClient
        /// </summary>


        /// <summary>
        ///  If this is not 'All' (3), this ConfigParem will only be created if the message processing matches.
        /// </summary>
        protected Common.Definitions.EnterpriseAlert.MessageProcessingType m_direcionFilter =  Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending | Common.Definitions.EnterpriseAlert.MessageProcessingType.Receiving;            // message processing code: message/report/all

        /// <summary>
        /// Stays at the enum's zero value until SetInterfaceFilter runs. Parse sets it to None when
        /// the interfaceFilter attribute is empty or is not a valid name.
        /// </summary>
        protected InterfaceFilters m_interfaceFilter;

        /// <summary>
        /// XmlElement is not serializable, so serialization skips this field and it is null on a
        /// deserialized copy. It holds the element last passed to Parse.
        /// </summary>
        [NonSerialized]
        protected System.Xml.XmlElement m_xmlElementParam = null;

        /// <summary>
        /// Created by the constructor and refilled by Parse with every attribute of the param
        /// element, keyed by attribute name.
        /// </summary>
        protected NameValueCollection m_colAttributes;

        public InterfaceFilters InterfaceFilter       
        {
            get
            {
                return m_interfaceFilter;
            }
        }

        public Common.Definitions.EnterpriseAlert.MessageProcessingType DirectionFilter
        {
            get
            {
                return m_direcionFilter;
            }
        }


        public System.Xml.XmlElement XmlElementParam { get { return m_xmlElementParam; } }

        // Attributes
        public WebShowFormat[] WebShowFormats
        {
            get; set;
        }

        public string Name
        {
            get; set; 
        }

        /// <summary>
        /// Stays null unless Parse finds a steps attribute that parses as an integer.
        /// </summary>
        public int? Steps
        {
            get; set;
        }

        public string[] Values
        {
            get; set;
        }

        public int Maxlength
        {
            get;set;
        }

        /// <summary>
        /// Parse sets this to Int64.MinValue, and MaxValue to Int64.MaxValue, when the attribute is
        /// missing or not a number, so an absent bound becomes the widest possible value.
        /// </summary>
        public Int64 MinValue
        {
            get; set;
        }

        public Int64 MaxValue
        {
            get; set;
        }


        public string Watermark
        {
            get; set;
        }

        public int Size
        {
            get; set;
        }

        public string DefaultValue 
        {
            get; set;
        }

        public NameValueCollection Attributes
        {
            get { return m_colAttributes; }
        }

        public WebShowFormat.ShowFormats ShowFormat
        {
            get; set;
        }

        public WebShowFormat.ShowFormats ApplicableShowFormat 
        {
            get
            {
                // Only an exact Unvisible value falls back. It uses the first parsed webshow
                // entry's Visibility, and it stays Unvisible when WebShowFormats is null or empty.
                if(ShowFormat == WebShowFormat.ShowFormats.Unvisible) // default to the first applicableShowFormat
                {
                    if (WebShowFormats != null && WebShowFormats.Length > 0)
                    {
                        return WebShowFormats[0].Visibility;
                    }
                    else
                    {
                        return WebShowFormat.ShowFormats.Unvisible;
                    }
                }
                else
                {
                    return this.ShowFormat;
                }
            }
        }

        /// <summary>
        /// Long text for ConfigParam description.
        /// </summary>
        public string Description
        {
            get; set;
        }

        /// <summary>
        /// Long text for ConfigParam description. Can contain html markup (like <b> or <i>, displayed in helptext)
        /// </summary>
        public string DescriptionWithMarkup
        {
            get; set;
        }


        public string Display
        {
            get; 
            set; 
        }
     
        public ValueTypes ValueType { get; set; } = ValueTypes.String;
        public bool NoDelete { get; set; } = false;
        /// <summary>
        /// Null until assigned. Parse fills it only when the element has
        /// value/list_descriptor/param children, and the list item constructor sets an empty
        /// dictionary.
        /// </summary>
        public Dictionary<string, ConfigItemBase> ListDescriptor
        {
            get; set;
        }
    }
}
