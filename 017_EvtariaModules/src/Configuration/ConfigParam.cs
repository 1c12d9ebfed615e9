/*
 * Holds one named configuration value with its Type and an Enrypt flag in a serializable class.
 * ToString renders it as "Name: Value", using Value's own text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using Evtaria.Common;
using Evtaria.Common.Conversion;
using Evtaria.Common.Security;
using Evtaria.Modules.Configuration;


namespace Evtaria.Modules.Configuration
{
	[Serializable]
	public class ConfigParam
	{
		#region Properties

		public string Name { get; set; }
		public Type Type { get; set; }
		public object Value { get; set; }
		public bool Enrypt { get; set; }

		#endregion

		public override string ToString()
		{
			return String.Format("{0}: {1}", Name, Value);
		}
	}
}
