using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler
{
    /// <summary>
    /// The argument placeholders of a task's action: the task scheduler replaces $(Arg0), $(Arg1),
    /// ... in the action's arguments with the values the task is run with, by position.
    /// </summary>
    internal static class TaskParameterHelper
    {
        private static readonly Regex s_regexArgument = new Regex(@"\$\(Arg(\d+)\)");

        /// <summary>Gets the placeholder of the argument at the zero based position, e.g. "$(Arg0)".</summary>
        public static string GetTaskArgumentName(int nIndex)
        {
            return string.Format("$(Arg{0})", nIndex);
        }   //End of GetTaskArgumentName.

        /// <summary>Gets the name shown for an argument placeholder: "$(Arg0)" is shown as "Arg0".</summary>
        public static string GetTaskArgumentDisplayName(string strArgumentName)
        {
            Match match = s_regexArgument.Match(strArgumentName ?? "");
            return match.Success ? "Arg" + match.Groups[1].Value : strArgumentName;
        }   //End of GetTaskArgumentDisplayName.

        /// <summary>Gets the parameters of an action's arguments, each placeholder once, by position.</summary>
        public static IEnumerable<TaskParameter> GetTaskParameters(string strArguments)
        {
            return s_regexArgument.Matches(strArguments ?? "").Cast<Match>()
                .Select(m => int.Parse(m.Groups[1].Value)).Distinct().OrderBy(n => n)
                .Select(n => new TaskParameter(GetTaskArgumentName(n))).ToList();
        }   //End of GetTaskParameters.
    }   //End of class TaskParameterHelper.
}   //End of namespace.
