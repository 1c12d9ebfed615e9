using System;

namespace Evtaria.Web.EnterpriseAlert
{
	/// <summary>
	/// Security mode of an event provider
	/// </summary>
	public enum EventProviderSecurityMode
	{
		/// <summary>
		/// Which of these modes applies is decided where the provider is configured.
		/// </summary>
		Basic,
		Signature
	}
	
	/// <summary>
	/// Encoding of the attachments
	/// </summary>
	[Serializable]	
	public enum AttachmentEncoding
	{
		/// <summary>
		/// Explicit values, since the numbers may be stored or sent as they are.
		/// </summary>
		NoEncoding	= 0,
		Base64		= 1,
	}
}
