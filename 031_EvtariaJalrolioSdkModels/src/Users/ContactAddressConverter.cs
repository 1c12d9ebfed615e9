/*
 * Chooses the concrete ContactAddressInfo while reading JSON. An object with a countryCode key
 * becomes PhoneContactAddressInfo and any other becomes the base type; the base converter then
 * fills the chosen instance.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class ContactAddressConverter: JsonCreationConverter<ContactAddressInfo>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        protected override ContactAddressInfo Create(Type objectType, JObject jObject)
        {
            // A countryCode whose value is JSON null still counts, because the JObject indexer
            // returns a null-typed token rather than null.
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
            return jObject[fieldName] != null;
        }
    }
}
