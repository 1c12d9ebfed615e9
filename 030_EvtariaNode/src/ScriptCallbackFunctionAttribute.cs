using System;

namespace Evtaria.Node
{
	/// <summary>
	/// Marks a method of the script callback handler that a script may call through its console
	/// output. Without a FunctionName the script sees the method name, "Callback..." as "callback...".
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true)]
	public class ScriptCallbackFunctionAttribute : Attribute
	{
		public string FunctionName { get; set; }
	}
}
