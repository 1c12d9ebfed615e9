/*
 * Error categories used with ScriptException; Unknown is 0, the default.
 */
using Newtonsoft.Json;

namespace Evtaria.Node
{
    public enum ScriptErrorCodes
    {
        Unknown,
        RequiredModuleMissing,
        NodeInstanceUnavailable,
        MainScriptMissing
    }
}
