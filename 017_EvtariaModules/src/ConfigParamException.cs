/*
 * Configuration exception that can carry a parameter name. MissingParamName stays empty unless the
 * two-argument constructor sets it.
 */
namespace Evtaria.Modules
{
	public class ConfigParamException : ModuleException
	{
		public string MissingParamName
		{
			get
			{
				return m_strMissingParamName;
			}
		}


		private string m_strMissingParamName = "";

		public ConfigParamException()
		{
		}

		public ConfigParamException(string strMessage) : base (strMessage)
		{
		}

		public ConfigParamException(string strMessage, string strParamName) : base (strMessage)
		{
			m_strMissingParamName = strParamName;
		}
	}
}
