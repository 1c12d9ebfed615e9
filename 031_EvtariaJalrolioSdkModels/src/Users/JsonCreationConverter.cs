/*
 * Lets a subclass pick the instance to create from the loaded JSON, then has Json.NET populate it.
 * It applies to T and every type assignable to T, and only when reading.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loads the whole object so that Create can inspect any field before choosing.
            JObject jObject = JObject.Load(reader);
            T target = Create(objectType, jObject);
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }
    }
}
