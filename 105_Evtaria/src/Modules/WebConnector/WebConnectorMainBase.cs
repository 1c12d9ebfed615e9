using System;
using System.Collections.Generic;
using System.IO;
using Evtaria.Common.Helper;
using Evtaria.Common.Reflection;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.WebRequester;
using Evtaria.Modules.WebConnector.WebRequesterWrapper;

namespace Evtaria.Modules.WebConnector
{
	/// <summary>
	/// The web connector's module: keeps the custom web requesters (XSL templates and libraries)
	/// in its "custom_modules" directory, loads a library's requester into an AppDomain of its
	/// own, and stores a requester's files in the database so that they can be restored.
	/// </summary>
	public abstract class WebConnectorMainBase : MainModule
	{
		protected WebConnectorMainBase() : base(true)
		{
		}

		public string CustomWebRequesterDirectory
		{
			get { return BaseDirectory + "custom_modules" + Path.DirectorySeparatorChar; }
		}

		/// <summary>
		/// Searches the custom directory and its subdirectories for the library that holds the web
		/// requester type the service's definition names; null when none does.
		/// </summary>
		public string FindAssemblyPathOfWebRequester(WebRequesterCustom webRequester)
		{
			if (!Directory.Exists(CustomWebRequesterDirectory))
			{
				return null;
			}

			AppDomain domain = AppDomain.CreateDomain("FindAssemblyPathOfWebRequester");
			try
			{
				IAssemblyHelper assemblyHelper = (IAssemblyHelper)domain.CreateInstanceFromAndUnwrap(typeof(AssemblyHelper).Assembly.Location, typeof(AssemblyHelper).FullName);
				foreach (string strAssemblyPath in Directory.GetFiles(CustomWebRequesterDirectory, "*.dll", SearchOption.AllDirectories))
				{
					try
					{
						if (assemblyHelper.IsTypeInAssembly(strAssemblyPath, typeof(IWebRequester), webRequester.CustomWebRequesterDefinition))
						{
							return strAssemblyPath;
						}
					}
					catch (Exception ex)
					{
						webRequester.Logger.LogWarn(this, "FindAssemblyPathOfWebRequester", webRequester.Name, Logger.FormatExceptionLogString(ex));
					}
				}
			}
			finally
			{
				AppDomain.Unload(domain);
			}
			return null;
		}

		public void LoadCustomWebRequesterFromAssembly(WebRequesterCustom webRequester)
		{
			string strAssemblyPath = webRequester.CustomWebRequesterDir + webRequester.CustomWebRequesterFileName;
			try
			{
				webRequester.CustomWebRequesterInstance = new WebRequesterAssemblyWrapperStub(webRequester.Name, strAssemblyPath, webRequester.CustomWebRequesterDefinition);
			}
			catch (Exception ex)
			{
				throw new ModuleException("Could not load web requester " + webRequester.CustomWebRequesterDefinition, ex);
			}
			webRequester.CustomWebRequesterExecutionDir = webRequester.CustomWebRequesterDir;
		}

		public void UnloadCustomWebRequesterAssembly(WebRequesterCustom webRequester)
		{
			WebRequesterAssemblyWrapperStub stub = webRequester.CustomWebRequesterInstance as WebRequesterAssemblyWrapperStub;
			if (stub != null)
			{
				stub.Unload();
			}
			webRequester.CustomWebRequesterInstance = null;
			webRequester.CustomWebRequesterExecutionDir = "";
		}

		/// <summary>
		/// An XSL requester is its one file; a library brings every file of its directory. Path
		/// holds each file's place below the custom directory.
		/// </summary>
		public List<FileContent> GetWebRequesterFiles(WebRequesterCustom webRequester)
		{
			List<FileContent> listFiles = new List<FileContent>();
			if (string.IsNullOrEmpty(webRequester.CustomWebRequesterFileName) || !webRequester.CustomWebRequesterDir.StartsWith(CustomWebRequesterDirectory))
			{
				return listFiles;
			}

			string[] arrayFiles = webRequester.CustomWebRequesterFileName.ToLower().EndsWith(".xsl") ?
				new string[] { webRequester.CustomWebRequesterDir + webRequester.CustomWebRequesterFileName } :
				Directory.GetFiles(webRequester.CustomWebRequesterDir);
			foreach (string strFile in arrayFiles)
			{
				listFiles.Add(new FileContent()
				{
					Name = Path.GetFileName(strFile),
					Path = strFile.Substring(CustomWebRequesterDirectory.Length),
					Timestamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
					Encoding = 1,
					Type = 0,
					Options = 0,
					Content = Convert.ToBase64String(File.ReadAllBytes(strFile))
				});
			}
			return listFiles;
		}

		public void RestoreWebRequesterFiles(WebRequesterCustom webRequester)
		{
			int nServerID = KernelInstanceDataManager.GetCurrentServerInstance().ID;
			RestoreWebRequesterFiles(webRequester, ModuleDataManager.GetModuleConfigurationItemFiles(ModuleID, webRequester.ServiceID.ToString(), nServerID));
		}

		public void RestoreWebRequesterFiles(WebRequesterCustom webRequester, List<FileContent> listFiles)
		{
			if (listFiles == null)
			{
				return;
			}

			foreach (FileContent file in listFiles)
			{
				string strPath = CustomWebRequesterDirectory + (string.IsNullOrEmpty(file.Path) ? file.Name : file.Path);
				Directory.CreateDirectory(Path.GetDirectoryName(strPath));
				webRequester.Logger.LogDebug(this, "RestoreWebRequesterFiles", webRequester.Name, "Saving web requester file from database to '" + strPath + "'...");
				File.WriteAllBytes(strPath, Convert.FromBase64String(file.Content));
			}
		}
	}
}
