/*
 * Converts between per-property IsSynchronized and FormatEnabled switches on a PropertyMappings
 * object and ADSyncItems bit flags, in both directions. The Set methods overwrite every switch
 * they cover from the given flags, and the Get methods rebuild the flags from those switches. Both
 * int overloads convert the number with EnumHelper.ConvertEnum before delegating. IsFlagSet is the
 * shared bit test behind every setter.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.ActiveDirectory;
using System.DirectoryServices;
using System.Linq;
using System.Text;

namespace Evtaria.Modules.ADSynchronizer.Synchronization
{
	/// <summary>
	/// All methods are stateless. The Set methods change and return the same PropertyMappings
	/// instance they receive.
	/// </summary>
	internal static class SyncItemsHelper
	{
		#region Sync-Items

		/// <summary>
		/// Gets the sync items from IsSynchronized flags that are stored in the property-objects.
		/// </summary>
		/// <param name="mappings">Address-Mapping.</param>
		/// <returns><see cref="ADSyncItems"/> that reflects which attributes shall be synchronized.</returns>
		internal static ADSyncItems GetSyncItems(PropertyMappings mappings)
		{
			string strLogging;
			// The log text is built and then discarded, which leaves callers with just the flags.
			return GetSyncItems(mappings, out strLogging);
		}
		/// <summary>
		/// Gets the sync items from IsSynchronized flags that are stored in the property-objects.
		/// </summary>
		/// <param name="mappings">Address-Mapping.</param>
		/// <param name="strLogging"> Info-String.</param>
		/// <returns><see cref="ADSyncItems"/> that reflects which attributes shall be synchronized.</returns>
		internal static ADSyncItems GetSyncItems(PropertyMappings mappings, out string strLogging)
		{
			// Starts from Basic, so Basic is part of every result, even for null mappings and even
			// when Department is not synchronized.
			var syncItems = ADSyncItems.Basic;

			// A null mappings object yields Basic and a fixed log line instead of throwing.
			if (mappings == null)
			{
				strLogging = "Address Mappings: NULL";
				return syncItems;
			}

			var sb = new StringBuilder("Address Mappings:");
			sb.AppendLine();

			// Comparing with true also covers a nullable flag, where null counts as not
			// synchronized.
			if (mappings.Department.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.Basic;
				// Each synchronized property adds one line holding its FieldValue. For example,
				// Mobile and Email synchronized gives the header followed by "Mobile: …" and
				// "Email: …" lines.
				sb.AppendLine(string.Format("Department: {0}",mappings.Department.FieldValue));
			}

			if (mappings.CostCenter.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.CostCenter;
				sb.AppendLine(string.Format("Cost Center: {0}", mappings.CostCenter.FieldValue));
			}

			if (mappings.EmployeeID.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.EmployeeID;
				sb.AppendLine(string.Format("Employee ID: {0}", mappings.EmployeeID.FieldValue));
			}

			if (mappings.Mobile.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.Mobile;
				sb.AppendLine(string.Format("Mobile: {0}",mappings.Mobile.FieldValue));
			}

			if (mappings.Fax.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.Fax;
				sb.AppendLine(string.Format("Fax: {0}",mappings.Fax.FieldValue));

			}

			if (mappings.EMail.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.Email;
				sb.AppendLine(string.Format("Email: {0}",mappings.EMail.FieldValue));
			}

			if (mappings.Pager.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.Pager;
				sb.AppendLine(string.Format("Pager: {0}",mappings.Pager.FieldValue));

			}

			if (mappings.InstantMessage.IsSynchronized == true)
			{
				// InstantMessage maps to the SipAddress flag.
				syncItems |= ADSyncItems.SipAddress;
				sb.AppendLine(string.Format("SIP Address: {0}",mappings.InstantMessage.FieldValue));
			}

			if (mappings.VoiceWork.IsSynchronized == true)
			{
				// The three voice properties map to the TelephoneNumber, MobilePhone and HomePhone
				// flags.
				syncItems |= ADSyncItems.TelephoneNumber;
				sb.AppendLine(string.Format("Voice (Work): {0}",mappings.VoiceWork.FieldValue));
			}

			if (mappings.VoiceMobile.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.MobilePhone;
				sb.AppendLine(string.Format("Voice (Mobile): {0}",mappings.VoiceMobile.FieldValue));
			}

			if (mappings.VoiceHome.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.HomePhone;
				sb.AppendLine(string.Format("Voice (Home): {0}",mappings.VoiceHome.FieldValue));
			}

			if (mappings.Smartphone.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.Smartphone;
				sb.AppendLine(string.Format("Smartphone: {0}",mappings.Smartphone.FieldValue));
			}

			if (mappings.CiscoIpPhone.IsSynchronized == true)
			{
				syncItems |= ADSyncItems.CiscoIpPhone;
				sb.AppendLine(string.Format("Cisco IP Phone: {0}",mappings.CiscoIpPhone.FieldValue));
			}

			strLogging = sb.ToString();
			return syncItems;
		}
		/// <summary>
		/// Sets the IsSynchronized flag of the property-object that are contained in the given address-mappings.
		/// </summary>
		/// <param name="mappings">Address-Mapping.</param>
		/// <param name="nSyncItems">Flag that indicates which properties are considered to be synchronized.</param>
		/// <returns><see cref="PropertyMappings"/> after flags have been set.</returns>
		internal static PropertyMappings SetSyncItems(PropertyMappings mappings, int nSyncItems)
		{
			// The integer is converted through EnumHelper.ConvertEnum, with ADSyncItems.Basic
			// passed as its default argument.
			var syncItems = EnumHelper.ConvertEnum<ADSyncItems>(nSyncItems, ADSyncItems.Basic);
			return SetSyncItems(mappings, syncItems);
		}
		/// <summary>
		/// Sets the IsSynchronized flag of the property-object that are contained in the given address-mappings.
		/// </summary>
		/// <param name="mappings">Address-Mapping.</param>
		/// <param name="syncItems">Flag that indicates which properties are considered to be synchronized.</param>
		/// <returns><see cref="PropertyMappings"/> after flags have been set.</returns>
		internal static PropertyMappings SetSyncItems(PropertyMappings mappings, ADSyncItems syncItems)
		{
			// Null is passed straight through, so callers need to handle a null result.
			if (mappings == null)
				return null;

			// Department follows the Basic flag; there is no separate Department flag. Every
			// property is reassigned, so a flag missing from syncItems turns that property's
			// synchronization off rather than leaving it unchanged.
			mappings.Department.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.Basic);
			mappings.CostCenter.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.CostCenter);
			mappings.EmployeeID.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.EmployeeID);
			mappings.Mobile.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.Mobile);
			mappings.EMail.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.Email);
			mappings.InstantMessage.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.SipAddress);
			mappings.VoiceWork.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.TelephoneNumber);
			mappings.VoiceMobile.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.MobilePhone);
			mappings.VoiceHome.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.HomePhone);
			mappings.Smartphone.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.Smartphone);
			mappings.CiscoIpPhone.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.CiscoIpPhone);
			mappings.Fax.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.Fax);
			mappings.Pager.IsSynchronized = IsFlagSet(syncItems, ADSyncItems.Pager);

			return mappings;
		}

		#endregion

		#region Phone Formatting

		/// <summary>
		/// Collects the properties whose FormatEnabled is explicitly true, and both null and false
		/// leave the flag clear. Department, CostCenter and EmployeeID are not read, so they never
		/// add a flag. It reads through mappings directly, so mappings must not be null.
		/// </summary>
		internal static ADSyncItems GetSyncItemsToFormat(PropertyMappings mappings)
		{
			var syncItems = ADSyncItems.None;

			if (mappings.Mobile.FormatEnabled.HasValue == true)
			{
				if (mappings.Mobile.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.Mobile;
				}
			}

			if (mappings.Fax.FormatEnabled.HasValue == true)
			{
				if (mappings.Fax.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.Fax;
				}
			}

			if (mappings.EMail.FormatEnabled.HasValue == true)
			{
				if (mappings.EMail.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.Email;
				}
			}

			if (mappings.Pager.FormatEnabled.HasValue == true)
			{
				if (mappings.Pager.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.Pager;
				}
			}

			if (mappings.InstantMessage.FormatEnabled.HasValue == true)
			{
				if (mappings.InstantMessage.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.SipAddress;
				}
			}

			if (mappings.VoiceWork.FormatEnabled.HasValue == true)
			{
				if (mappings.VoiceWork.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.TelephoneNumber;
				}
			}

			if (mappings.VoiceMobile.FormatEnabled.HasValue == true)
			{
				if (mappings.VoiceMobile.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.MobilePhone;
				}
			}

			if (mappings.VoiceHome.FormatEnabled.HasValue == true)
			{
				if (mappings.VoiceHome.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.HomePhone;
				}
			}

			if (mappings.Smartphone.FormatEnabled.HasValue == true)
			{
				if (mappings.Smartphone.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.Smartphone;
				}
			}

			if (mappings.CiscoIpPhone.FormatEnabled.HasValue == true)
			{
				if (mappings.CiscoIpPhone.FormatEnabled.Value == true)
				{
					syncItems |= ADSyncItems.CiscoIpPhone;
				}
			}

			return syncItems;
		}

		internal static PropertyMappings SetSyncItemsToFormat(PropertyMappings mappings, int nSyncItemsToFormat)
		{
			// As in SetSyncItems, ADSyncItems.Basic is handed to ConvertEnum as the default
			// argument.
			var syncItems = EnumHelper.ConvertEnum<ADSyncItems>(nSyncItemsToFormat, ADSyncItems.Basic);
			return SetSyncItemsToFormat(mappings, syncItems);
		}

		internal static PropertyMappings SetSyncItemsToFormat(PropertyMappings mappings, ADSyncItems syncItemsToFormat)
		{
			// Null is passed straight through, so callers need to handle a null result.
			if (mappings == null)
				return null;

			// The three non-phone properties are always switched off, whatever the flags say.
			// After this call their FormatEnabled is false rather than null.
			mappings.Department.FormatEnabled = false;
			mappings.CostCenter.FormatEnabled = false;
			mappings.EmployeeID.FormatEnabled = false;

			// Each remaining property is set from its own flag. Calling GetSyncItemsToFormat
			// afterwards returns exactly these ten bits of syncItemsToFormat.
			mappings.Mobile.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.Mobile);

			mappings.EMail.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.Email);
			mappings.InstantMessage.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.SipAddress);
			mappings.VoiceWork.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.TelephoneNumber);
			mappings.VoiceMobile.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.MobilePhone);
			mappings.VoiceHome.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.HomePhone);
			mappings.Smartphone.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.Smartphone);
			mappings.CiscoIpPhone.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.CiscoIpPhone);
			mappings.Fax.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.Fax);
			mappings.Pager.FormatEnabled = IsFlagSet(syncItemsToFormat, ADSyncItems.Pager);

			return mappings;
		}

		#endregion

		#region Helper-Methods

		/// <summary>
		/// Returns true only when every bit of itemToCheckFor is present. For example, with
		/// itemsSet = Mobile | Fax, checking Fax is true, while checking Fax | Pager is false. A
		/// zero itemToCheckFor is always true.
		/// </summary>
		internal static bool IsFlagSet(ADSyncItems itemsSet, ADSyncItems itemToCheckFor)
		{
			return ((itemsSet & itemToCheckFor) == itemToCheckFor);
		}

		#endregion
	}
}
