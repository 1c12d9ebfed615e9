/*
 * Declares an Orchestrator activity with no inputs and with no Design or Execute code.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace MMEAIntegrationPack
{
    [Activity("Flag for Mobile Execution", ShowFilters = false, ShowInputs = false)]
    class FlagRemoteAccess
    {
        public FlagRemoteAccess()
        {
        }
    }
}
