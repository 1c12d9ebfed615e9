using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace Evtaria.Modules.CommandLineClient
{
	/// <summary>
	/// Parses switches given as -name, --name or /name, with the value either in the next argument
	/// or after = or :. Keys are held in a StringDictionary, so lookups ignore case and are stored
	/// lower-cased.
	/// </summary>
	public class Arguments
	{
		// Variables
		private StringDictionary Parameters;

		// Constructor
		public Arguments(string[] Args)
		{
		    
            Parameters = new StringDictionary();
			// Splits on a leading dash pair or slash and on the first = or :. With a limit of 3
			// parts, later separators stay inside the value, so /param3:"Test-:-work" keeps
			// "Test-:-work" whole.
			Regex Spliter = new Regex(@"^-{1,2}|^/|=|:", 
				RegexOptions.IgnoreCase|RegexOptions.Compiled);

			// Strips at most one leading and one trailing quote character, single or double, so
			// quoted values lose only their outer quotes.
			Regex Remover = new Regex(@"^['""]?(.*?)['""]?$", 
				RegexOptions.IgnoreCase|RegexOptions.Compiled);

			string Parameter = null;
			string[] Parts;

			// Valid parameters forms:
			// {-,/,--}param{ ,=,:}((",')value(",'))
			// Examples: 
			// -param1 value1 --param2 /param3:"Test-:-work" 
			//   /param4=happy -param5 '--=nice=--'
			foreach(string Txt in Args)
			{
				// Look for new parameters (-,/ or --) and a
				// possible enclosed value (=,:)
                Parts = Regex.IsMatch(Txt, @"^(-{1,2}|/)") ? Spliter.Split(Txt, 3) : new string[] { Txt };
			
				// One part means a bare value, two mean a switch with no inline value, three mean
				// a switch with an inline value.
				switch(Parts.Length)
				{
					// Found a value (for the last parameter 
					// found (space separator))
					case 1:
						if(Parameter != null)
						{
							// The first occurrence of a switch wins; later duplicates are dropped
							// without notice.
							if(!Parameters.ContainsKey(Parameter)) 
							{
								Parts[0] = Remover.Replace(Parts[0], "$1");
								Parameters.Add(Parameter, Parts[0]);
							}
                            Parameter = null;
						}
						// else Error: no parameter waiting for a value (skip)
						break;

					// Found just a parameter
					case 2:
						// The last parameter is still waiting. 
						// With no value, set it to true.
						if(Parameter != null)
						{
							// A switch followed directly by another switch is taken as a flag with
							// the value "true".
							if(!Parameters.ContainsKey(Parameter)) 
								Parameters.Add(Parameter, "true");
						}
						Parameter = Parts[1];
						break;

					// Parameter with enclosed value
					case 3:
						// The last parameter is still waiting. 
						// With no value, set it to true.
						if(Parameter != null)
						{
							if(!Parameters.ContainsKey(Parameter)) 
								Parameters.Add(Parameter, "true");
						}
						
						Parameter = Parts[1];
						
						// Remove possible enclosing characters (",')
						if(!Parameters.ContainsKey(Parameter))
						{
							Parts[2] = Remover.Replace(Parts[2], "$1");
							Parameters.Add(Parameter, Parts[2]);
						}

						// The inline value is already consumed, so the next bare argument is not
						// bound to this switch.
						Parameter = null;
						break;
				}
			}
			// In case a parameter is still waiting
			if(Parameter != null)
			{
				// A trailing switch with no value becomes a "true" flag.
				if(!Parameters.ContainsKey(Parameter)) 
					Parameters.Add(Parameter, "true");
			}
		}
		// Retrieve a parameter value if it exists
		// (overriding c# indexer property)
		public string this [string Param]
		{
			get
			{
				// Returns null for an absent switch, which is how callers test presence.
				return(Parameters[Param]);
			}
		}

		public StringDictionary GetParameters()
		{
			return Parameters;
		}
	}
}
