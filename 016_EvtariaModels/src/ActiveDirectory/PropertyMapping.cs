/*
 * Stores directory attribute mappings as a list of PropertyMapping entries keyed by their Type,
 * and exposes one named property per known property type. Each getter finds the first entry of
 * that type or hands back a fresh, unattached one; each setter finds or adds the entry and copies
 * the value fields into it. A change lands in the list only when assigned through a setter;
 * editing an object returned for a missing type stores nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Evtaria.Models.ActiveDirectory
{
	[Serializable()]
	[DataContract]
	public class PropertyMapping
	{
		/// <summary>
		/// Nullable; an entry with a null Type never matches a lookup in PropertyMappings, since
		/// null never equals a given PropertyTypes value.
		/// </summary>
		[DataMember()]
		public PropertyTypes? Type { get; set; }

		[DataMember()]
		public MappingTypes? MappingType { get; set; }

		[DataMember()]
		public string DisplayName { get; set; }

		[DataMember()]
		public string FieldValue { get; set; }

		[DataMember()]
		public bool IsSynchronized { get; set; }

		[DataMember()]
		public bool? FormatEnabled { get; set; }

		[DataMember()]
		public int WebShowFormat { get; set; }
	}

	[Serializable()]
	[CollectionDataContract]
	public class PropertyMappings : List<PropertyMapping>
	{
		public PropertyMapping EMail
		{
			get { return GetPropertyMapping(PropertyTypes.EMail); }
			set { SetPropertyMapping(PropertyTypes.EMail, MappingTypes.User, value); }
		}

		public PropertyMapping Mobile
		{
			get { return GetPropertyMapping(PropertyTypes.Mobile); }
			set { SetPropertyMapping(PropertyTypes.Mobile, MappingTypes.User, value); }
		}

		public PropertyMapping VoiceWork
		{
			get { return GetPropertyMapping(PropertyTypes.VoiceWork); }
			set { SetPropertyMapping(PropertyTypes.VoiceWork, MappingTypes.User, value); }
		}

		public PropertyMapping VoiceMobile
		{
			get { return GetPropertyMapping(PropertyTypes.VoiceMobile); }
			set { SetPropertyMapping(PropertyTypes.VoiceMobile, MappingTypes.User, value); }
		}

		public PropertyMapping VoiceHome
		{
			get { return GetPropertyMapping(PropertyTypes.VoiceHome); }
			set { SetPropertyMapping(PropertyTypes.VoiceHome, MappingTypes.User, value); }
		}

		public PropertyMapping InstantMessage
		{
			get { return GetPropertyMapping(PropertyTypes.InstantMessage); }
			set { SetPropertyMapping(PropertyTypes.InstantMessage, MappingTypes.User, value); }
		}

		public PropertyMapping Smartphone
		{
			get { return GetPropertyMapping(PropertyTypes.Smartphone); }
			set { SetPropertyMapping(PropertyTypes.Smartphone, MappingTypes.User, value); }
		}

		public PropertyMapping Pager
		{
			get { return GetPropertyMapping(PropertyTypes.Pager); }
			set { SetPropertyMapping(PropertyTypes.Pager, MappingTypes.User, value); }
		}

		public PropertyMapping Fax
		{
			get { return GetPropertyMapping(PropertyTypes.Fax); }
			set { SetPropertyMapping(PropertyTypes.Fax, MappingTypes.User, value); }
		}

		public PropertyMapping CiscoIpPhone
		{
			get { return GetPropertyMapping(PropertyTypes.CiscoIpPhone); }
			set { SetPropertyMapping(PropertyTypes.CiscoIpPhone, MappingTypes.User, value); }
		}

		public PropertyMapping Department
		{
			get { return GetPropertyMapping(PropertyTypes.Department); }
			set { SetPropertyMapping(PropertyTypes.Department, MappingTypes.User, value); }
		}

		public PropertyMapping CostCenter
		{
			get { return GetPropertyMapping(PropertyTypes.CostCenter); }
			set { SetPropertyMapping(PropertyTypes.CostCenter, MappingTypes.User, value); }
		}

		public PropertyMapping EmployeeID
		{
			get { return GetPropertyMapping(PropertyTypes.EmployeeID); }
			set { SetPropertyMapping(PropertyTypes.EmployeeID, MappingTypes.User, value); }
		}

		/// <summary>
		/// The only property whose new entry gets MappingTypes.Team; every other one creates User
		/// entries.
		/// </summary>
		public PropertyMapping TeamName
		{
			get { return GetPropertyMapping(PropertyTypes.TeamName); }
			set { SetPropertyMapping(PropertyTypes.TeamName, MappingTypes.Team, value); }
		}

		/// <summary>
		/// If duplicates of a type exist, the first in list order wins; a miss returns a new
		/// mapping with every member at its default, including a null Type.
		/// </summary>
		private PropertyMapping GetPropertyMapping(PropertyTypes propertyType)
		{
			PropertyMapping propertyMapping = this.FirstOrDefault(m => m.Type == propertyType);
			if (propertyMapping == null)
			{
				propertyMapping = new PropertyMapping();
			}

			return propertyMapping;
		}

		private void SetPropertyMapping(PropertyTypes propertyType, MappingTypes mappingType, PropertyMapping propertyMapping)
		{
			// Assigning null is ignored and leaves any existing entry untouched.
			if (propertyMapping == null)
			{
				return;
			}

			PropertyMapping targetPropertyMapping = this.FirstOrDefault(m => m.Type == propertyType);
			// E.g. setting EMail on an empty list adds one entry with Type EMail and MappingType
			// User before the values are copied.
			if (targetPropertyMapping == null)
			{
				targetPropertyMapping = new PropertyMapping
				{
					Type = propertyType,
					MappingType = mappingType
				};

				this.Add(targetPropertyMapping);
			}

			// Only these four fields are copied; the source's DisplayName, Type and MappingType
			// are ignored, so an existing entry keeps its own MappingType.
			targetPropertyMapping.FieldValue = propertyMapping.FieldValue;
			targetPropertyMapping.IsSynchronized = propertyMapping.IsSynchronized;
			targetPropertyMapping.FormatEnabled = propertyMapping.FormatEnabled;
			targetPropertyMapping.WebShowFormat = propertyMapping.WebShowFormat;
		}
	}
}
