/*
 * Carries what ModulePathManager resolves for one module or service path: the parsed names and
 * address, the matching module, service and sets, and a display name. Setters are internal, so
 * only this assembly fills it in; the helper properties judge whether resolution succeeded and
 * choose the value that identifies the path.
 */
using Evtaria.Web.UI.Controls;
using System;
using global::Resources;

using Evtaria.Common.Conversion;
using Evtaria.Common.Resources;
using Evtaria.Modules;
using Evtaria.Models.Modules;
using Evtaria.Common.Collections;
using Evtaria.Models.Events;
using Evtaria.Web.UI.Policies;
using Evtaria.Configuration;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Configuration.Components;

namespace Evtaria.Web.UI.Modules
{
	public class ModulePathInfo
	{
		//---------------------------------------------
		// Interface
		//---------------------------------------------

        public string Path { get; internal set; }
        public string ModuleName { get; internal set; }
		public string QueueName { get; internal set; }
		public string ServiceName { get; internal set; }

        public Evtaria.Xml.ModuleServiceAddress Address { get; internal set; }
        public ModuleUIInfo Module { get; internal set; }		
        public ModuleSet ModuleSet { get; internal set; }
        public ModuleServiceUIInfo Service { get; internal set; }
		public string ModuleDisplay { get; internal set; }
		public ModuleServiceSet ServiceSet { get; internal set; }
		
		//---------------------------------------------
		// Helper
		//---------------------------------------------
		
		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(Path); }
		}

        public bool IsRoutingPath
        {
            // A path counts as routing only if it starts with "/Routing"; a null path never does.
            get { return (Path != null && Path.StartsWith("/Routing")); }
        }

		public bool IsInvalid
		{
			get
			{
				// Invalid only when a name is present but its lookups failed, and routing paths
				// are never invalid. Example: ModuleName "X" with Module found but ModuleSet null
				// is invalid.
				return (!IsRoutingPath &&
				        (
					        (!string.IsNullOrEmpty(ModuleName) && (Module == null || ModuleSet == null)) ||
					        (!string.IsNullOrEmpty(ServiceName) && (Service == null || ServiceSet == null))
				        ));
			}
		}

		/// <summary>
		/// Priority is Path if invalid, then the service set id, then the module set id, then Path.
		/// </summary>
		public string ServiceIdSetIdOrPath
		{
			get
			{
				if (IsInvalid)
					return Path;
				
				if (ServiceSet != null)
					return ServiceSet.Id.ToString();

				if (ModuleSet != null)
					return ModuleSet.SetId;

				return Path;
			}
		}

		internal ModulePathInfo()
		{
		}
	}
}
