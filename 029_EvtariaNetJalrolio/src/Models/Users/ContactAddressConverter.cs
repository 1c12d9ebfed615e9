/*
 * Picks the concrete contact address type while reading JSON, based on a single key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Evtaria.Net.Jalrolio.Models.Users
{
	public class ContactAddressConverter : JsonCreationConverter<ContactAddressInfo>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// An object with a countryCode key becomes PhoneContactAddressInfo; any other object
		/// becomes the base ContactAddressInfo.
		/// </summary>
		protected override ContactAddressInfo Create(Type objectType, JObject jObject)
		{
			if (FieldExists("countryCode", jObject))
			{
				return new PhoneContactAddressInfo();
			}
			else
			{
				return new ContactAddressInfo();
			}
		}

		private bool FieldExists(string fieldName, JObject jObject)
		{
			// A key whose JSON value is null still yields a token, so "countryCode": null counts
			// as present.
			return jObject[fieldName] != null;
		}
	}
}
