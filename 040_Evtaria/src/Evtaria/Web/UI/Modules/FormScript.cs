/*
 * Configuration form for scripts. The tenant field is created on first access with the Script
 * configuration type and then cached. ScriptIgnore keeps the field out of JavaScriptSerializer
 * output. A null result, meaning no user or no assignable tenants, is not cached, so Create runs
 * again on the next access. The service-ID constructor is reached through CreateByServiceId.
 */
using System;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.Modules;


namespace Evtaria.Web.UI.Modules
{
	[Serializable]
	public class FormScript : FormModuleConfigurationItem
	{
        /// <summary>
        /// ScriptIgnore is needed for PAE
        /// </summary>
        private FieldTenant m_fieldTenant = null;
        [System.Web.Script.Serialization.ScriptIgnore]
        public override FieldTenant FieldTenant
        {
            get
            {
                if (m_fieldTenant is null)
                    m_fieldTenant = FieldTenant.Create(Config?.ConfigItem, ConfigurationTypes.Script);

                return m_fieldTenant;
            }
        }

        protected FormScript(int? moduleId, Guid serviceId)
			: base(moduleId, serviceId, ConfigurationTypes.Script)
		{
		}

		public static FormScript CreateByServiceId(int? moduleId, Guid serviceId)
		{
			return new FormScript(moduleId, serviceId);
		}

		public FormScript(int? moduleId, int? nId)
			: base(moduleId, nId, ConfigurationTypes.Script)
		{
		}
	}
}
