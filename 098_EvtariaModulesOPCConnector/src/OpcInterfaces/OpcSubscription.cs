/*
 * Declares an empty abstract base with only a protected parameterless constructor.
 */
#region Using Statements

using Opc;

#endregion

namespace Evtaria.Modules.OPCConnector.OpcInterfaces
{
    public abstract class OpcSubscription
    {
        protected OpcSubscription()
        {
        }
    }
}
