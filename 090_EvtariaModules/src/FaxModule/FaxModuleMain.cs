/*
 * Acts as the fax service's main module: it configures its message queues, applies the
 * registryKeys configuration section and answers the kernel's configuration exchange. Settings
 * come in through OnNewModuleSettings and GlobalPropertiesFromMessage and are stored in the
 * attachments path and culture fields. They go back out through GlobalPropertiesToMessage. Other
 * code reaches the instance through the static MainModule property, which the constructor fills,
 * and each sub-service it creates is a FaxSubService.
 */
using System;
using Evtaria.Modules;
using System.Configuration;
using System.Reflection;
using System.Threading;
using System.Resources;
using System.ServiceProcess;
using System.Text;
using Evtaria.Modules.Communication;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Evtaria.Modules.FaxModule
{
	public class FaxModuleMain : MainModule
	{
		private static FaxModuleMain m_mainModule;
		private List<string> m_listServiceNumbers = new List<string>();
		private string m_strAttachmentsPath;

		#region Properties
		/// <summary>
		/// Returns the instance stored by the constructor. Only if none was built yet does it ask
		/// the WindowsService for one, and it throws when that also yields null.
		/// </summary>
		public static FaxModuleMain MainModule
		{
			get
			{
				if(m_mainModule == null)
				{
					m_mainModule = WindowsService.GetInstance().GetModule<FaxModuleMain>();
					if(m_mainModule == null)
					{
                        throw new ApplicationException("FaxModuleMain instance is null");
					}
				}
				return m_mainModule;
			}
		}

		public string AttachmentsPath
		{
			get { return m_strAttachmentsPath; }
		}

		protected override string ConfigFilePath
		{
			get
			{
				string strPath = Assembly.GetExecutingAssembly().Location;
				// Finds the last backslash so the file sits next to the assembly: a location of
				// C:\svc\Fax.dll gives C:\svc\FaxModule.xml. With no backslash the index is -1,
				// and only the file name remains.
				int nPos = strPath.LastIndexOf("\\");
				return strPath.Substring(0, nPos + 1) + "FaxModule.xml";
			}
		}

		protected override string LogFilePath
		{
			get
			{
				string strPath = Assembly.GetExecutingAssembly().Location;
				int nPos = strPath.LastIndexOf("\\");
				return strPath.Substring(0, nPos + 1) + "FaxModule.log";
			}
		}

		protected int DefaultMaxSubServices
		{
			get
			{
				return 1;
			}
		}

		public override string MMServiceName
		{
			get
			{
				return "FaxModule";
			}
		}

		public override string NTServiceName
		{
			get
			{
				return Evtaria.Modules.FaxModule.StringTable.SERVICE_NAME;
			}
		}

		public override ResourceManager ResourceManager
		{
			get
			{
				return Evtaria.Modules.FaxModule.StringTable.ResourceManager;
			}
		}

        private System.Globalization.CultureInfo m_cultureInfo = null;
        public System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                // Until module settings supply a language, callers get the current thread's UI
                // culture, which can differ from thread to thread.
                if (m_cultureInfo == null)
                    return System.Threading.Thread.CurrentThread.CurrentUICulture;
                else
                    return m_cultureInfo;
            }
        }

		#endregion

		#region Constructors
		public FaxModuleMain() : base(true)
		{

            m_mainModule = this;
            m_strMSMQName = "mmfaxmodule";
			m_strMSMQHost = ".";
			m_strMSMQConfigName = "mmfaxmodule-cfg";
			m_strMSMQConfigHost = ".";

			m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.None;

			// Subscribed before configuration is read, so unhandled exceptions raised from here on
			// are logged.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			try
			{
				// Reading the section runs its configured section handler and discards the return
				// value. Only exceptions that escape the handler are logged, and construction
				// continues.
				ConfigurationManager.GetSection("registryKeys");
			}
			catch (Exception ex)
			{
				Logger.LogErrorFormat("Error setting registry keys: {0}", Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(ex));
			}

			ModuleCommunicator = new ModuleCommunicator2(this, true);
		}
		#endregion

		protected override SubService GetNewSubService()
		{
			return new FaxSubService();
		}

		protected override bool OnNewModuleSettings(Evtaria.Common.ModuleSettings.ModuleSettings moduleSettings)
		{
			if (!base.OnNewModuleSettings(moduleSettings))
			{
				return false;
			}

			// The culture is built after the path is stored, so an unknown language name throws
			// with the new path already in place.
			m_strAttachmentsPath = moduleSettings.AttachmentDirectory;
            m_cultureInfo = new System.Globalization.CultureInfo(moduleSettings.Language);

			Logger.LogDebug("OnNewModuleSettings", "New module settings from the kernel were received, processed and saved to the config file.");

			return true;
		}

		protected override void HandleCommandMessage(Evtaria.Xml.CXMLMessage xmlMessage)
		{
		}

		protected override void AddSpecialConfigInformation(Evtaria.Xml.CXMLMessage xmlMessage)
		{
			base.AddSpecialConfigInformation (xmlMessage);

			string strConfigWhitelistXpath = "mm_message/mm_config/param[@name=\"Services\"]/value/list_descriptor/param[@name=\"Fontname\"]";

			StringBuilder sbFonts = new StringBuilder();
			// Installed font family names are joined with semicolons, so three families A, B and C
			// give "A;B;C". The result is offered as the allowed values of the Fontname parameter.
			FontFamily[] fonts = FontFamily.Families;
			for (int j = 0; j < fonts.Length; j++)
			{
				FontFamily myFont = fonts[j];
				if (j > 0)
				{
					sbFonts.Append(";");
				}
				sbFonts.Append(myFont.Name);
			}
			xmlMessage.AddAttribute(strConfigWhitelistXpath, "values", sbFonts.ToString());
		}

		protected override bool GlobalPropertiesFromMessage(ref Evtaria.Xml.CXMLMessage message)
		{

			// Once kernel module settings have arrived, their attachment directory is kept and the
			// value from the message is ignored.
			if (!ModuleSettings.Initialized)
			{
				m_strAttachmentsPath = message.GetConfigParamString("AttachmentsPath");
			}

			try
			{
				// A missing or non-numeric LoggingLevel leaves the current level unchanged,
				// because the exception is swallowed.
				Logger.LoggingLevel = (Evtaria.Common.Logging.CTraceLogger.ELoggingLevel)Int32.Parse(message.GetConfigParamString("LoggingLevel"));
			}
			catch
			{
			}
			
			return base.GlobalPropertiesFromMessage(ref message) ;
		}

		protected override bool GlobalPropertiesToMessage(ref Evtaria.Xml.CXMLMessage message)
		{
			message.SetConfigParamString("LoggingLevel", Convert.ToInt32(Logger.LoggingLevel).ToString());
            message.SetConfigParamString("AttachmentsPath", m_strAttachmentsPath);
			return base.GlobalPropertiesToMessage(ref message);
		}

		public string GetModuleDirectory()
		{
			string strPath = Assembly.GetExecutingAssembly().Location;
			int nPos = strPath.LastIndexOf("\\");
			return strPath.Substring(0, nPos + 1);
		}

		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			string strException = Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(e.Exception);
			MainModule.Logger.LogErrorFormat("Error on thread: {0}. ", strException);
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			string message = null;

			// The exception object may be null or may not derive from Exception, so each case gets
			// its own text before the fatal log entry.
			if (e.ExceptionObject == null)
			{
				message = "Exception is null.";
			}
			else if (e.ExceptionObject is Exception)
			{
				message = Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(e.ExceptionObject as Exception);
			}
			else
			{
				message = "Exception object: " + e.ExceptionObject.ToString();
			}
			MainModule.Logger.LogFatalFormat("Error {0}. ", message);

			// When the runtime is already terminating, a new exception carrying the message is
			// thrown after logging.
			if (e.IsTerminating)
			{
				throw new Exception("Unhandled exception: " + message);
			}
		}
	}
}
