/*
 * Defines the JSON shapes that carry user messages and status messages to and from scripts, along
 * with mappers to and from the internal UserMessage and StatusMessage types. FromUserMessage
 * builds a ScriptMessage. It flattens the meta items into a JObject and turns the event parameters
 * into EventParameter objects through the MessageExtensions helpers. ToUserMessage maps the scalar
 * fields back. ScriptMessageStatus pairs with StatusMessage in the same way, and none of the
 * mappers keep state.
 */
using System;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Modules.Messages;
using Evtaria.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtaria.Node.Models
{
    /// <summary>
    /// Serialized with the lower-case keys name, type and value, while ScriptMessage properties
    /// keep their C# names as keys.
    /// </summary>
    [JsonObject]
    public class EventParameter
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
    }

    public static class MessageExtensions
    {
        /// <summary>
        /// Flattens the collection into one JSON object keyed by parameter name, with each value
        /// stored as a JValue. A null collection yields null, and JObject.Add throws if two
        /// parameters share a name.
        /// </summary>
        public static JObject ToJObject(this XmlEventParameterCollection parameters)
        {
            if (parameters == null)
            {
                return null;
            }
            var jo = new JObject();
                
            foreach (var parameter in parameters)
            {
                jo.Add(parameter.Name, new JValue(parameter.Value));
            }

            return jo;
        }

        /// <summary>
        /// Returns a lazy sequence: null entries are skipped, and the rest are mapped only when the
        /// result is enumerated, for example during JSON serialization. A null collection gives
        /// null, not an empty sequence.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<EventParameter> ToEventParameters(this XmlEventParameterCollection parameters)
        {
            if (parameters == null)
            {
                return null;
            }

            return parameters
                .Where(e => e != null)
                .Select(ToEventParameter);
        }

        /// <summary>
        /// Copies the name and value and sets Type to 8 for every parameter; a null input gives
        /// null.
        /// </summary>
        public static EventParameter ToEventParameter(XmlEventParameter eventParameter)
        {
            return eventParameter == null ? null : new EventParameter
            {
                Name = eventParameter.Name,
                Type = 8,
                Value = eventParameter.Value
            };
        }
    }

    [JsonObject]
    public class ScriptMessage
    {
        [JsonProperty] 
        public int Id { get; set; }

        [JsonProperty]
        public string ExternalId { get; set; }

        [JsonProperty]
        public string Subject { get; set; }

        [JsonProperty]
        public string Text { get; set; }

        [JsonProperty]
        public string To { get; set; }

        [JsonProperty]
        public string From { get; set; }

        [JsonProperty]
        public DateTime? ValidUntil { get; set; }

        [JsonProperty]
        public string UserName { get; set; }

        [JsonProperty]
        public int UserId { get; set; }

        [JsonProperty]
        public int UserType { get; set; }
        
        [JsonProperty]
        public string MediaType { get; set; }

        [JsonProperty] 
        public int Options { get; set; }

        [JsonProperty]
        public JObject Meta { get; set; }
         
        /// <summary>
        /// Serialized under the key Parameters instead of the property name.
        /// </summary>
        [JsonProperty(PropertyName = "Parameters")]
        public System.Collections.Generic.IEnumerable<EventParameter> EventParameters { get; set; }

        public static ScriptMessage FromUserMessage(UserMessage message)
        {
            
            var meta = message.GetMetaItems();
            
            // If the EAAlertText meta item is null or its value is blank, the plain message body
            // becomes Text instead.
            var text = meta["EAAlertText"]?.Value;
            if (string.IsNullOrWhiteSpace(text))
            {
                text = message.Message;
            }

            // Options is stored as its int value and MediaType as its string form so both survive
            // JSON; ToUserMessage reverses these two conversions.
            return new ScriptMessage
            {
                Id = message.Index,
                ExternalId = message.ExternalId, 
                From = message.From, 
                To = message.To,
                Text = text,
                Subject = message.Subject, 
                Timestamp = message.Timestamp, 
                ValidUntil = message.ValidUntil,
                UserName = message.UserName, 
                UserId = message.UserId, 
                UserType = message.UserType,
                MediaType = Evtaria.Common.Definitions.MediaType.MediaTypesToString(message.MediaType), 
                Options = (int)message.MessageOptions,
                Meta = meta.ToJObject(),
                EventParameters = message.GetEventParameters().ToEventParameters()
            };
        }
        
        /// <summary>
        /// Rebuilds a UserMessage from the scalar fields only. Meta and EventParameters are not
        /// read here, so they are not carried back.
        /// </summary>
        public UserMessage ToUserMessage()
        {
            var message = new UserMessage(true)
            {
                Index = Id,
                ExternalId = ExternalId,
                From = From,
                To = To,
                Message = Text,
                Subject = Subject,
                Timestamp = Timestamp,
                ValidUntil = ValidUntil,
                UserName = UserName,
                UserId = UserId,
                UserType = UserType,
                MediaType = Evtaria.Common.Definitions.MediaType.MediaTypesFromString(MediaType),
                MessageOptions = EnumHelper.ParseToEnum(Options, default(XMLMessageOptions))
            };

            return message;
        }

        /// <summary>
        /// Set to the current UTC time when an instance is created and overwritten by
        /// FromUserMessage. A deserialized object whose JSON lacks this field keeps its creation
        /// time.
        /// </summary>
        [JsonProperty]
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
    }

    [JsonObject]
    public class ScriptMessageStatus
    {
        [JsonProperty]
        public int Id { get; set; }

        [JsonProperty]
        public string ExternalId { get; set; }

        [JsonProperty]
        public string To { get; set; }

        [JsonProperty]
        public string From { get; set; }

        [JsonProperty]
        public DateTime Timestamp { get; set; }

        [JsonProperty]
        public MessageStatuses Status { get; set; }
        
        [JsonProperty]
        public int StatusCode { get; set; }

        [JsonProperty]
        public string Description { get; set; }

        /// <summary>
        /// Copies the identity, addressing and status fields. Timestamp is left at its default
        /// here, and ToStatusMessage does not copy it back either.
        /// </summary>
        public static ScriptMessageStatus FromStatusMessage(StatusMessage message)
        {
            return new ScriptMessageStatus
            {
                Id = message.Index,
                ExternalId = message.ExternalId,
                From = message.From, 
                To = message.To,
                Status = message.Status,
                StatusCode = message.StatusCode ,
                Description = message.StatusDescription
            };
        }

        public StatusMessage ToStatusMessage()
        {
            var message = new StatusMessage
            {
                Index = Id,
                ExternalId = ExternalId,
                From = From,
                To = To,
                Status = Status,
                StatusCode = StatusCode,
                StatusDescription = Description
            };

            return message;
        }
    }
}
