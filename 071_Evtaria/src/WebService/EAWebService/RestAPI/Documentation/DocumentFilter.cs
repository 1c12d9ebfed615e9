/*
 * Post-processes a generated Swagger document in two passes: it first strips the "/{path}" segment
 * from route keys, along with the matching "path" parameter. It then appends enum listings to the
 * descriptions of model properties and parameters. DescribeEnum builds each listing from the
 * value's integer, its name, and any text that DescribeEnumValue finds in EnumerationDescriptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Description;
using static Evtaria.WebService.EAWebService.RestAPI.Documentation.Definitions.Enumerations;
using Swashbuckle.Swagger;

namespace Evtaria.WebService.EAWebService.RestAPI.Documentation
{
    internal class DocumentFilter : IDocumentFilter
    {
        void IDocumentFilter.Apply(SwaggerDocument swaggerDoc, SchemaRegistry schemaRegistry, IApiExplorer apiExplorer)
        {
            RemoveOptionalPartsFromControllerPaths(swaggerDoc);
            DescribeEnumValues(swaggerDoc);
        }

        private void DescribeEnumValues(SwaggerDocument swaggerDoc)
        {
            foreach (var schema in swaggerDoc.definitions)
            {
                foreach (var property in schema.Value.properties)
                {
                    Schema s = property.Value;
                    IList<object> enumValues = s.@enum;

                    if (enumValues != null && enumValues.Count > 0)
                    {
                        // Trailing dots and spaces are trimmed before the list is appended, so
                        // "Status." becomes "Status. 1 = Open, 2 = Closed". A null description
                        // yields text that starts with ". ".
                        s.description = (s.description?.TrimEnd('.', ' ') ?? "") + ". " + DescribeEnum(enumValues);
                    }

                    // This runs for every property, enum or not, so no property schema keeps an
                    // enum list; parameters keep theirs.
                    s.@enum = null;
                }
            }

            if (swaggerDoc.paths.Count > 0)
            {
                foreach (PathItem item in swaggerDoc.paths.Values)
                {
                    DescribeEnumParameters(item.parameters);

                    // Only GET, POST and PUT operations are covered here.
                    var operations = new List<Operation> { item.get, item.post, item.put };

                    operations.FindAll(x => x != null).ForEach(x =>
                    {
                        DescribeEnumParameters(x.parameters);
                    });
                }
            }
        }
        private void DescribeEnumParameters(IList<Parameter> parameters)
        {
            if (parameters != null)
            {
                foreach (Parameter param in parameters)
                {
                    IList<object> enumValues = param.@enum;

                    if (enumValues != null && enumValues.Count > 0)
                    {
                        param.description = (param.description?.TrimEnd('.', ' ') ?? "") + ". " + DescribeEnum(enumValues);
                    }
                }
            }
        }

        private string DescribeEnum(IList<object> enumValues)
        {
            var enumDescriptions = new List<string>();

            foreach (var enumValue in enumValues)
            {
                var desrciprion = DescribeEnumValue(enumValue);

                if (string.IsNullOrEmpty(desrciprion))
                {
                    // Values must be boxed enums with an int underlying type, because each is
                    // unboxed to int and named through its runtime type. Red = 1 with no extra
                    // text gives "1 = Red".
                    enumDescriptions.Add(string.Format("{0} = {1}", (int)enumValue, System.Enum.GetName(enumValue.GetType(), enumValue)));
                }
                else
                {
                    // With the extra text "Primary", the same value gives "1 = Red: Primary".
                    enumDescriptions.Add(string.Format("{0} = {1}: {2}", (int)enumValue, System.Enum.GetName(enumValue.GetType(), enumValue), desrciprion));
                }
            }

            return string.Join(", ", enumDescriptions.ToArray());
        }

        /// <summary>
        /// Looks up the value's runtime type, then the boxed value. It returns null if either key
        /// is missing, which DescribeEnum treats as having no extra text.
        /// </summary>
        internal static string DescribeEnumValue(object value)
        {
            var type = value.GetType();
            if (EnumerationDescriptions.ContainsKey(type))
            {
                var definitions = EnumerationDescriptions[type];
                if (definitions.ContainsKey(value))
                    return definitions[value];
            }

            return null;
        }


        private void RemoveOptionalPartsFromControllerPaths(SwaggerDocument swaggerDoc)
        {
            var newPaths = new Dictionary<string, PathItem>();
            foreach (var path in swaggerDoc.paths.Keys)
            {
                var pathObj = swaggerDoc.paths[path];

                // "/api/items/{path}" becomes "/api/items". If two routes clean to the same key,
                // Add throws ArgumentException.
                string cleanKey = path.Replace("/{path}", string.Empty);

                newPaths.Add(cleanKey, pathObj);

                foreach (var operation in new[] { pathObj.post, pathObj.head, pathObj.get, pathObj.options, pathObj.patch, pathObj.put, pathObj.delete })
                {
                    // Only the first parameter named "path" is removed from each operation; null
                    // operations and null parameter lists are skipped.
                    var pathParam = operation?.parameters?.FirstOrDefault(p => p.name == "path");

                    if (pathParam != null)
                        operation.parameters.Remove(pathParam);
                }
            }
            // Building a new table avoids changing keys while swaggerDoc.paths.Keys is being
            // enumerated.
            swaggerDoc.paths = newPaths;
        }
    }
}
