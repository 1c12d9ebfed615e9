using System;

namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions
{
    /// <summary>
    /// Parameter options e.g. mandatory / optional, text / password. This is information is used to control which values can be passed and how it will be rendered in the SIMP app.
    /// </summary>
    [Flags]
    public enum RemoteActionParameterOptions
    {
        /// <summary>
        /// This is a flags enum, so options combine, for example Required | Definite gives 3.
        /// </summary>
        None = 0,
        Required = 1,
        Definite = 2,
        /// <summary>
        /// Internal option.Don't use!
        /// </summary>
        Encrypted = 4,
    }
}
