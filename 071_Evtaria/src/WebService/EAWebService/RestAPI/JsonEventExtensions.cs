/*
 * Flattens a tree of JSON event parameters into an XML parameter collection. AddToXmlParameters
 * walks each node depth-first. For each node it derives an XML name and a path rooted at "$." from
 * the node's JSON path. It then stores the value typed by the node's declared kind, or as an
 * untyped entry if that fails. FindByPath searches the same tree in the same order for a single
 * node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Xml;
using Evtaria.Web.Services.EventParsing.Models;

namespace Evtaria.WebService.EAWebService.RestAPI
{
    internal static class JsonEventExtensions
    {
        /// <summary>
        /// Depth-first pre-order search: a node is checked before its children, so the first match
        /// in tree order wins. Returns null when nothing matches.
        /// </summary>
        internal static JsonEventParameter FindByPath(this IEnumerable<JsonEventParameter> parameters, string path)
        {
            foreach (var param in parameters)
            {
                if (param.Path == path)
                {
                    return param;
                }

                if (param.Children != null)
                {
                    var found = param.Children.FindByPath(path);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A null ignore list ignores nothing. An ignored path skips only that node; its children
        /// are still visited and can be added.
        /// </summary>
        internal static void AddToXmlParameters(this JsonEventParameter param, XmlEventParameterCollection xmlEventParams, List<string> pathsToIgnore)
        {
            if (pathsToIgnore == null || !pathsToIgnore.Contains(param.Path))
            {
                var xmlParamName = param.GetXmlParameterName();
                var xmlParamPath = param.GetXmlParameterPath();

                param.AddToXmlParameters(xmlEventParams, xmlParamName, xmlParamPath);
            }

            if (param.Children != null)
            {
                foreach (var child in param.Children)
                {
                    child.AddToXmlParameters(xmlEventParams, pathsToIgnore);
                }
            }
        }

        /// <summary>
        /// Uses the path without a leading "$.", so "$.a.b" gives "a.b". Any other path is used as
        /// is, and a blank path falls back to Name.
        /// </summary>
        private static string GetXmlParameterName(this JsonEventParameter param)
        {
            if (string.IsNullOrWhiteSpace(param.Path))
            {
                return param.Name;
            }

            if (param.Path.StartsWith("$."))
            {
                return param.Path.Substring(2);
            }

            return param.Path;
        }

        /// <summary>
        /// Normalizes to a path rooted at "$.": "a.b" and ".a.b" both become "$.a.b", and "$.a.b"
        /// is kept unchanged.
        /// </summary>
        private static string GetXmlParameterPath(this JsonEventParameter param)
        {
            var path = string.IsNullOrWhiteSpace(param.Path) ? param.Name : param.Path;
            if (path.StartsWith("$."))
            {
                return path;
            }

            if (path.StartsWith("."))
            {
                return "$" + path;
            }

            return "$." + path;
        }

        internal static void AddToXmlParameters(this JsonEventParameter param, XmlEventParameterCollection xmlEventParams, string xmlParamName, string xmlParamPath)
        {
            // A null or empty value adds nothing, not even a path attribute.
            if (!string.IsNullOrEmpty(param.Value))
            {
                XmlEventParameter xmlParam = null;

                switch (param.Type)
                {
                    case JsonEventParameterTypes.Date:
                    if (DateTime.TryParse(param.Value, out var dateTime))
                    {
                        xmlParam = xmlEventParams.SetParamIfValid(xmlParamName, dateTime);
                    }
                    break;
                    
                    case JsonEventParameterTypes.Integer:
                    // Parsing and reprinting normalizes the text, so "+007" is stored as "7".
                    if (long.TryParse(param.Value, out var integer))
                    {
                        xmlParam = xmlEventParams.SetParam(xmlParamName, integer.ToString(), XmlEventParameterTypes.Integer);
                    }
                    break;

                    case JsonEventParameterTypes.String:
                    xmlParam = xmlEventParams.SetParam(xmlParamName, param.Value, XmlEventParameterTypes.String);
                    break;                    
                }

                // The cast to object compares references, bypassing any == overload. This branch
                // is reached when the value did not parse, the type has no case above, or the
                // typed setter returned null; the value is then stored untyped.
                if ((object)xmlParam == null)
                {
                    xmlParam = xmlEventParams.SetParam(xmlParamName, param.Value);
                }

                if (!string.IsNullOrEmpty(xmlParamPath))
                {
                    // A new dictionary replaces any existing attributes, leaving only the path.
                    xmlParam.Attributes = new Dictionary<string, string>();
                    xmlParam.Attributes["path"] = xmlParamPath;
                }
            }
        }
    }
}
