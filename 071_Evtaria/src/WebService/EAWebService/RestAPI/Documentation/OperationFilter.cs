/*
 * Swashbuckle operation filter that runs once for each documented operation. It first attaches all
 * three security requirements. Then, for event raise, update or reset operations identified by
 * operationId, it adds the matching body parameter from Parameters. It also rebuilds consumes as
 * the produced media types plus text/plain.
 */
using Swashbuckle.Swagger;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Web.Http.Description;
using EAWS = Evtaria.WebService.EAWebService;
using DEFS = Evtaria.WebService.EAWebService.RestAPI.Documentation.Definitions;

namespace Evtaria.WebService.EAWebService.RestAPI.Documentation
{
    internal class OperationFilter : IOperationFilter
    {
        public void Apply(Operation operation, SchemaRegistry schemaRegistry, ApiDescription apiDescription)
        {
            AddSecurity(operation);
            // Raise is matched exactly. Update and reset use StartsWith, so any operationId
            // beginning with those prefixes also gets the body parameter.
            if (operation.operationId == "Events_RaiseEvent")
            {
                operation.parameters.Add(DEFS.Parameters.Event(required: true));
                // Copying produces into a new list replaces whatever consumes held before. It also
                // keeps produces unchanged when text/plain is appended.
                operation.consumes = new List<string>(operation.produces);
                operation.consumes.Add("text/plain");
            }
            else if (operation.operationId.StartsWith("Events_UpdateEvent"))
            {
                operation.parameters.Add(DEFS.Parameters.EventUpdate(required: true));
                operation.consumes = new List<string>(operation.produces);
                operation.consumes.Add("text/plain");
            }
            else if (operation.operationId.StartsWith("Events_ResetEvent"))
            {
                // Reset reuses the update schema but marks the body optional.
                operation.parameters.Add(DEFS.Parameters.EventUpdate(required: false));
                operation.consumes = new List<string>(operation.produces);
                operation.consumes.Add("text/plain");
            }
        }

        private void AddSecurity(Operation operation)
        {
            // Each scheme sits in its own dictionary, so under Swagger 2.0 rules any one of them
            // satisfies the operation. Putting them in one dictionary would require all three
            // together.
            operation.security = new List<IDictionary<string, IEnumerable<string>>>();
            operation.security.Add(new Dictionary<string, IEnumerable<string>> { { "ApiKeyInHeader", new List<string>() } });
            operation.security.Add(new Dictionary<string, IEnumerable<string>> { { "ApiKeyInQuery", new List<string>() } });
            operation.security.Add(new Dictionary<string, IEnumerable<string>> { { "BasicAuth", new List<string>() } });
        }
    }
}
