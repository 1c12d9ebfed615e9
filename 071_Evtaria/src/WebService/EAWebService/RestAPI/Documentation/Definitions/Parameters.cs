/*
 * Builds the Swagger body-parameter definitions that OperationFilter adds to the event raise,
 * update and reset operations. Each call returns a new Parameter with its own schema, so no
 * instance is shared between operations. The schemas are open objects with sample properties. They
 * illustrate a typical event rather than constrain the body, which the description also allows to
 * be XML or plain text.
 */
using Swashbuckle.Swagger;
using System;
using System.Collections.Generic;

using EAWS = Evtaria.WebService.EAWebService;
using EAWSD = Evtaria.WebService.EAWebService.RestAPI.Documentation;

namespace Evtaria.WebService.EAWebService.RestAPI.Documentation.Definitions
{
    internal static class Parameters
    {
        #region Events

        /// <summary>
        /// Callers choose whether the body is mandatory through required. The Id example is
        /// computed from DateTime.Now.Ticks on each call, so it changes every time the document is
        /// generated. Ticks count 100-nanosecond intervals, giving an 18-digit integer string for
        /// current dates.
        /// </summary>
        internal static Parameter Event(bool required) =>
            new Parameter()
            {
                name = "event",
                @in = "body",
                required = required,
                description = "JSON/XML/Plain-text content of your choice holding the event information you want to submit to Enterprise Alert®.",
                schema = new Schema
                {
                    type = "object",
                    title = "Event",
                    properties = new Dictionary<string, Schema>
                    {
                        { "Id", new Schema { title = "Id", type = "integer", example = DateTime.Now.Ticks.ToString() } },
                        { "Type", new Schema { title = "Type", type = "string", example = "Security alert" } },
                        { "Source", new Schema { title = "Source", type = "string", example = "Gate agent" } },
                        { "Message", new Schema { title = "Message", type = "string", example = "Agressive passenger" } },
                        { "State", new Schema { title = "State", type = "string", example = "ACTIVE" } },
                    }
                }
            };
        /// <summary>
        /// Same shape as Event, minus Message, with the title EventUpdate and the State example
        /// CLOSED. OperationFilter uses it as required for update operations and as optional for
        /// reset operations.
        /// </summary>
        internal static Parameter EventUpdate(bool required) =>
            new Parameter()
            {
                name = "event",
                @in = "body",
                required = required,
                description = "JSON/XML/Plain-text content of your choice holding the event information you want to submit to Enterprise Alert®.",
                schema = new Schema
                {
                    type = "object",
                    title = "EventUpdate",
                    properties = new Dictionary<string, Schema>
                    {
                        { "Id", new Schema { title = "Id", type = "integer", example = DateTime.Now.Ticks.ToString() } },
                        { "Type", new Schema { title = "Type", type = "string", example = "Security alert" } },
                        { "Source", new Schema { title = "Source", type = "string", example = "Gate agent" } },
                        { "State", new Schema { title = "State", type = "string", example = "CLOSED" } },
                    }
                }
            };

        #endregion
    }
}
