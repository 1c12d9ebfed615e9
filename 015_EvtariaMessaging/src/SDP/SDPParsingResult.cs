/*
 * Records the outcome of parsing one SDP element: its name, its target type and any exception,
 * with Parsed true exactly when no exception was given. The generic form also carries the parsed
 * object. ChildrenParsingResults lets one result hold the results of the lines inside it, as
 * SDPMedia.Parse does.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Messaging.SDP {
	public class SDPParsingResult {

		public Type Type { get; }
		public string Name { get; }
		public bool Parsed { get; }
		public Exception Error { get; }
		public List<SDPParsingResult> ChildrenParsingResults { get; set; }

		public SDPParsingResult(string name, Type type, Exception error = null) {
			Name = name;
			Type = type;
			Error = error;
			Parsed = error == null;
		}

	}

	public class SDPParsingResult<T> :SDPParsingResult {
		public T ObjectParsed { get; }

		public SDPParsingResult(string name, Exception error) : base(name, typeof(T), error) {
		}

		public SDPParsingResult(string name, T objectParsed) : base(name, typeof(T), null) {
			ObjectParsed = objectParsed;
		}

	}
}
