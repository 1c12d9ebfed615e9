using System;

namespace Evtaria.Database
{
	/// <summary>
	/// Message attachments.
	/// </summary>
	public class Attachments
	{
		/// <summary>
		/// The formats a message's text comes in. The bits lie above those of MediaType.MediaTypes,
		/// so a module address can carry both in one value.
		/// </summary>
		[Flags]
		public enum MediaFormat
		{
			PlainText	= 0x1000,
			Html		= 0x2000
		}
	}
}
