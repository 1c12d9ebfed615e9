/*
 * Turns failures from Node script invocations into ScriptException values tagged with a
 * ScriptErrorCodes category. It unwraps aggregates to find the Node error, then sorts that error
 * by its message or instance state.
 */
using System;
using System.Linq;

namespace Evtaria.Node
{
	public class ScriptException : Exception
	{
		public ScriptErrorCodes ScriptErrorCode { get; set; }

		public ScriptException()
		{
		}

		public ScriptException(string message, Exception inner = null)
			: base(message, inner)
		{
		}

		public ScriptException(ScriptErrorCodes scriptErrorCode, string message, Exception inner = null)
			: base(message, inner)
		{
			ScriptErrorCode = scriptErrorCode;
		}
		
		public static ScriptException FromException(Exception ex)
		{
			var aggregate = ex as AggregateException;
			if (aggregate != null)
			{
				// Flattening lifts nested aggregates to one level. Only the first
				// NodeInvocationException found is sorted; any others survive only inside the
				// aggregate.
				aggregate = aggregate.Flatten();
				var nodeInvocationEx =
					aggregate.InnerExceptions.FirstOrDefault(e => e is Microsoft.AspNetCore.NodeServices.HostingModels.NodeInvocationException) as
						Microsoft.AspNetCore.NodeServices.HostingModels.NodeInvocationException;
				if (nodeInvocationEx != null)
					return FromException(nodeInvocationEx);

				// No Node error inside, so the aggregate itself becomes the inner exception under
				// Unknown.
				return new ScriptException(ScriptErrorCodes.Unknown, aggregate.Message, aggregate);

			}

			var nodeEx = ex as Microsoft.AspNetCore.NodeServices.HostingModels.NodeInvocationException;
			// nodeEx is typed NodeInvocationException, so this binds to the more specific overload
			// below rather than recursing.
			if (nodeEx != null)
				return FromException(nodeEx);

			return new ScriptException(ScriptErrorCodes.Unknown, ex.Message, ex);
		}

		public static ScriptException FromException(Microsoft.AspNetCore.NodeServices.HostingModels.NodeInvocationException nodeEx)
		{
			// Tested before availability, so a missing-module message wins even when the instance
			// is also unavailable.
			if (nodeEx.Message.StartsWith("Cannot find module "))
				return new ScriptException(ScriptErrorCodes.RequiredModuleMissing, "Required Module missing.", nodeEx);

			if (nodeEx.NodeInstanceUnavailable)
				return new ScriptException(ScriptErrorCodes.NodeInstanceUnavailable, "Node Instance Unavailable", nodeEx);

			return new ScriptException(ScriptErrorCodes.Unknown, nodeEx.Message, nodeEx);
		}
	}
}
