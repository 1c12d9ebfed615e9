/*
 * Lets JSON reading pick the concrete instance from the raw object. ReadJson buffers the whole
 * object into a JObject and passes it to the subclass's Create. It then fills the returned
 * instance from that same buffer. Writing is left to the default serializer.
 */
namespace Evtaria.Net.Jalrolio.Models
{
    #region Using Directives

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;

    #endregion

    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        protected static bool FieldExists(string fieldName, JObject jObject)
        {
            return jObject[fieldName] != null;
        }

        public override bool CanConvert(Type objectType)
        {
            // Matches T and any type assignable to it, so subtypes of T also route through this
            // converter.
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jObject = JObject.Load(reader);
            var target = Create(objectType, jObject);
            // A new reader over the buffered object is needed because JObject.Load has already
            // consumed the original reader.
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }
    }
}
