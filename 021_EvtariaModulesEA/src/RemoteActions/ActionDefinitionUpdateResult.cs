/*
 * Holds three string lists, created empty in the constructor, that record which action definitions
 * an update inserted, updated or deleted. Callers can add items to the lists but cannot replace
 * them.
 */
using System.Collections.Generic;

namespace Evtaria.Modules.EA.RemoteActions
{    
    internal class ActionDefinitionUpdateResult
    {
        internal List<string> Inserted { get; private set; }
        internal List<string> Updated { get; private set; }
        internal List<string> Deleted { get; private set; }
        public ActionDefinitionUpdateResult()
        {
            Inserted = new List<string>();
            Updated = new List<string>();
            Deleted = new List<string>();
        }
    }
}
