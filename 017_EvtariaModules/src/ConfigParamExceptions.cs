/*
 * Two exception types derived from ConfigParamException, one for a missing configuration parameter
 * and one for a parameter of the wrong type; each hands its arguments to base constructors.
 */
namespace Evtaria.Modules
{
	/// <summary>
	/// Has no message-only constructor, so a message must come with a parameter name.
	/// </summary>
	public class MissingConfigParamException : ConfigParamException
	{
		#region Constructors
		public MissingConfigParamException() : base() {}
		public MissingConfigParamException(string strMessage, string strParamName) : base(strMessage, strParamName) {}
		#endregion
	}

	public class ConfigParamTypeMismatchException : ConfigParamException
	{
		#region Constructors
		public ConfigParamTypeMismatchException() : base() {}
		/// <summary>
		/// Unlike the missing-parameter exception, this one can be raised without a parameter name.
		/// </summary>
		public ConfigParamTypeMismatchException(string strMessage) : base(strMessage) {}
		public ConfigParamTypeMismatchException(string strMessage, string strParamName) : base(strMessage, strParamName) {}
		#endregion
	}
}
