using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Constants;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Xml;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// Sends the portal's reload commands to the kernel's managers over the server's
    /// configuration queue. A command that cannot be sent is dropped: the kernel reloads on its
    /// own schedule as well.
    /// </summary>
    public static class KernelCommunicator
    {
        private const string SOURCE_PATH = "/WebInterface";
        private const string CONFIG_QUEUE = "mmserver-cfg";

        /// <summary>
        /// Asks the policy manager to reload the given policies, or all of them for null.
        /// </summary>
        public static void SendCommandRefreshPolicies(IEnumerable<int> policyIds)
        {
            CXMLMessage message = CXMLMessage.CreateCommandMessage(0, SOURCE_PATH,
                CXMLMessage.CreateModuleAddress(ComponentNames.POLICY_MANAGER),
                Evtaria.Xml.Commands.PolicyManager.ReloadPolicies.COMMAND);
            if (policyIds != null)
            {
                message.PutCommandParameter(Evtaria.Xml.Commands.PolicyManager.ReloadPolicies.ParamNames.POLICY_IDS,
                    string.Join(",", policyIds.Select(id => id.ToString()).ToArray()));
            }
            Send(message);
        }

        /// <summary>
        /// Asks the component manager to reload the services of the modules.
        /// </summary>
        public static void SendCommandRefreshModuleServices()
        {
            CXMLMessage message = CXMLMessage.CreateCommandMessage(0, SOURCE_PATH,
                CXMLMessage.CreateModuleAddress(ComponentNames.COMPONENT_MANAGER),
                Evtaria.Xml.Commands.ComponentManager.ReloadModuleServices.COMMAND);
            Send(message);
        }

        private static void Send(CXMLMessage message)
        {
            using (ConfigManager confman = new ConfigManager())
            {
                if (!confman.Init(CONFIG_QUEUE, false))
                    return;
                confman.SendMessage(message);
            }
        }
    }
}
