/*
 * Option bits for callouts and their alerts, plus the properties that a callout implementation
 * exposes.
 */
using System;

namespace Evtaria.Models.Callouts
{
    [Flags]
    public enum CalloutAlertOptions
    {
        None                    = 0,
        /// <summary>
        /// IsUpdate | IsRetry = 3 sets both bits.
        /// </summary>
        IsUpdate                = 1,
        IsRetry                 = 2,
    }

    [Flags]
    public enum CalloutOptions
    {
        None                = 0,
        /// <summary>
        /// A value of 3 sets both conference options.
        /// </summary>
        HasVoiceConferencePolicy = 1,
        CreateConferenceOnRowZero = 2,
    }

    public interface ICallout
    {
        int Id { get; set; }

        int EventProviderId { get; set; }
                
        string Code { get; set; }

        string Name { get; set; }

        string MessageText { get; set; }

        CalloutOptions Options { get; set; }
    }
}
