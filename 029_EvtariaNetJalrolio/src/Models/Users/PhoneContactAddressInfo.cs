/*
 * Phone address with a country code and validation status; the countryCode key is what makes
 * ContactAddressConverter create this type.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Users
{
	[JsonObject]
	public class PhoneContactAddressInfo : ContactAddressInfo
	{
		[JsonProperty("countryCode")]
		public string PhoneNumberCountryCode { get; set; }
		[JsonProperty("validationStatus")]
		public PhoneAddressValidationStatus ValidationStatus { get; set; }
	}
}
