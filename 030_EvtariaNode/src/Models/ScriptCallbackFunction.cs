/*
 * Pairs a callback's script-facing name with the .NET method behind it, and renders that pair as
 * JavaScript for an arrow function. The function takes the method's parameter names,
 * base64-encodes each argument and logs one line of the form name$arg1$arg2. ScriptInstance reads
 * that line from the Node output and invokes MethodInfo. Name and MethodInfo must both be set
 * before the string is built.
 */
namespace Evtaria.Node.Models
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    public class ScriptCallbackFunction
    {
        public string Name { get; set; }

        public MethodInfo MethodInfo { get; set; }

        /// <summary>
        /// Example: a method "void F(string message)" named "cb" yields "(message) =&gt; {".
        /// logMessage then starts as 'cb$', a missing message becomes '', and the base64 of the
        /// message is appended before the line is logged.
        /// </summary>
        public string ToNodeJsExecuteString()
        {
            var parameters = MethodInfo.GetParameters();
            var parameterNames = parameters != null && parameters.Any() ? string.Join(",", parameters.Select(p => p.Name)) : string.Empty;
            var sb = new StringBuilder();

            sb.AppendLine("(" + parameterNames + ") => {");
            // The trailing $ separates the name from the first argument; each later argument gets
            // its own $ in front.
            sb.AppendLine("  var logMessage = '" + Name + "$';");

            if (parameters != null && parameters.Any())
            {
                var first = true;

                foreach (var parameter in parameters)
                {
                    if (!first)
                    {
                        sb.AppendLine("  logMessage += '$'");
                    }

                    if (parameter.ParameterType.IsPrimitive)
                    {
                        // Falsy values such as 0 or false are replaced by the C# default, written
                        // as JavaScript.
                        sb.AppendLine($"  if (!{parameter.Name}) {parameter.Name} = {ToJavaScriptDefault(parameter)};");
                        sb.AppendLine("  logMessage += Buffer.from(String(" + parameter.Name + ")).toString('base64');");
                    }
                    else if (parameter.ParameterType == typeof(string))
                    {
                        sb.AppendLine("  if (!" + parameter.Name + ") " + parameter.Name + " = '';");
                        sb.AppendLine("  logMessage += Buffer.from(" + parameter.Name + ").toString('base64');");
                    }
                    else
                    {
                        // Any other type is sent as JSON, and null or undefined becomes an empty
                        // object first.
                        sb.AppendLine("  if (!" + parameter.Name + ") " + parameter.Name + " = {};");
                        sb.AppendLine("  logMessage += Buffer.from(JSON.stringify(" + parameter.Name + ")).toString('base64');");
                    }

                    first = false;
                }
            }

            sb.AppendLine("  console.log(logMessage);");
            sb.AppendLine("}");

            return sb.ToString();
        }

        private static string ToJavaScriptDefault(ParameterInfo parameter)
        {
            // Uses the declared default when there is one, and otherwise the type's zero value.
            // For example, an int parameter gives "0", and a bool parameter defaulting to true
            // gives "true".
            var value = parameter.HasDefaultValue && parameter.DefaultValue != null && !(parameter.DefaultValue is DBNull)
                ? parameter.DefaultValue
                : Activator.CreateInstance(parameter.ParameterType);
            // bool is handled apart because Convert.ToString yields "True" or "False", which are
            // not JavaScript literals.
            if (value is bool b)
            {
                return b ? "true" : "false";
            }

            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
