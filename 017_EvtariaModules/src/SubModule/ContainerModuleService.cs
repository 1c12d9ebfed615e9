/*
 * Runs one sub-module as a sub-service of a ContainerModuleMain. Configuration hands the
 * sub-module a context from the container; start, stop, restart, message checks and handling, and
 * status updates are forwarded to the ISubModuleMain. Status reports coming back from the
 * sub-module arrive through SetSubModuleStatus and become the service status.
 */
using Evtaria.Common.ModuleSettings;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;
using System;

namespace Evtaria.Modules.SubModule
{
	public class ContainerModuleService : SubService
	{
		/// <summary>
		/// Null if the owning main module is not a ContainerModuleMain.
		/// </summary>
		public ContainerModuleMain ContainerMainModule => MainModule as ContainerModuleMain;

		[ConfigurationObject]
		public ISubModuleMain SubModuleMain { get; private set; }

		/// <summary>
		/// Asked of the sub-module on every read rather than stored.
		/// </summary>
		public SubModuleLicenseTypes LicenseType => SubModuleMain.GetSubModuleLicenseType();

		public bool IsLicensedByServer => SubModuleMain.IsLicensedByServer();

		protected internal ContainerModuleService(ISubModuleMain subModuleMain)
		{
			SubModuleMain = subModuleMain;
		}

		protected internal override void OnMessageReceiverNewIteration()
		{
			if (SubModuleMain != null)
				SubModuleMain.OnMessageReceiverNewIteration();
		}

		protected internal override MessageHandlerCheckResults CheckReceivedMessage(CXMLMessage message)
		{
			// The base check runs first; only when it would accept the message is the sub-module
			// asked.
			MessageHandlerCheckResults res = base.CheckReceivedMessage(message);
			if (res != MessageHandlerCheckResults.CanHandleMessage)
				return res;

			if (SubModuleMain == null)
				return MessageHandlerCheckResults.CannotHandleAnyMessageNow;

			return SubModuleMain.CheckReceivedMessage(message);
		}

		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			SubModuleMain.HandleXMLMessage(xmlMessage);
		}

		protected internal override bool AfterConfigure(bool bServiceStart)
		{
			// The context must be handed to the sub-module before the base AfterConfigure runs.
			var context = ContainerMainModule.GetNewSubModuleContext(this);
			SubModuleMain.InitSubModule(context);

			// An inactive service pulls a fresh status from the sub-module here.
			if (!IsActive)
			{
				UpdateServiceStatus();
			}

			return base.AfterConfigure(bServiceStart);
		}

		protected override void Start()
		{
			// Registered before the asynchronous start so GetSubService can find it by name while
			// it starts.
			ContainerMainModule.RegisterSubServiceForStartup(this);
			SubModuleMain.StartModuleAsynch();
		}

		protected override void Stop()
		{
			SubModuleMain.StopModule();

			(SubModuleMain as IDisposable)?.Dispose();
		}

		/// <summary>
		/// Stops and starts the same sub-module instance without disposing it, unlike Stop.
		/// </summary>
		public void Restart()
		{
			SubModuleMain.StopModule();
			SubModuleMain.StartModuleAsynch();
		}

		protected internal override void UpdateServiceStatus()
		{
			SubModuleMain.UpdateSubModuleStatus();
		}

		private SubModuleStatus Status { get; set; }

		internal void SetSubModuleStatus(SubModuleStatus status)
		{
			Status = status;

			if (!IsActive && (Status == null || Status.StatusCode != ServiceHealths.Starting))
				Status = new SubModuleStatus(ServiceHealths.Starting);

			// With no description only the health is set; otherwise the description is formatted
			// through SERVICE_STATUS_FORMAT.
			if (string.IsNullOrEmpty(status.Description))
			{
				SetServiceStatus(status.StatusCode);
				return;
			}
			
			SetServiceStatus(status.StatusCode, "SERVICE_STATUS_FORMAT", status.Description);
		}
	}
}
