/*
 * Declares the contracts for remote actions and the codes they use. An IRemoteAction points to one
 * IRemoteActionDefinition and holds a list of IRemoteActionParameter, each of which points to an
 * IRemoteActionParameterDefinition. An IRemoteJob wraps one action with a reference ID and a PIN.
 * The remaining enums supply the status, type and option codes that these contracts carry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Evtaria.Models.RemoteActions
{
    public interface IRemoteAction
    {
        int ID { get; set; }
        IRemoteActionDefinition Definition { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        /// <summary>
        /// ServerID is nullable here but a plain int on the definition, so an action may have no
        /// server while its definition always carries a number (0 when unset).
        /// </summary>
        int? ServerID { get; set; }
        DateTime? Created { get; set; }
        int? CreatedBy { get; set; }
        string CreatedByProfileName { get; set; }
        RemoteActionStatus Status { get; set; }
        string StatusDescription { get; set; }
        RemoteActionOptions Options { get; set; }
        List<IRemoteActionParameter> Parameters { get; set; }
    }

    public interface IRemoteActionParameter
    {
        int ID { get; set; }
        string Name { get; set; }
        IRemoteActionParameterDefinition Definition { get; set; }
        string DisplayName { get; set; }
        string DefaultValue { get; set; }
        string[] Values { get; set; }
        /// <summary>
        /// Options can hold the Required and Definite bits, while IsRequired and IsDefinite are
        /// separate booleans. The interface does not tie them together, so implementations have to
        /// keep them consistent.
        /// </summary>
        RemoteParameterOptions Options { get; set; }
        bool IsDefinite { get; set; }
        bool IsRequired { get; set; }
    }

    public interface IRemoteJob
    {
        IRemoteAction RemoteAction  { get; set; }
        string ReferenceID { get; set; }
        int RemoteActionPIN { get; set; }
        string RemoteActionPINHashed { get; set; }
        /// <summary>
        /// Options is a raw int rather than RemoteJobOptions, so callers cast; for example,
        /// (int)RemoteJobOptions.CreatedFromCloudTeam is 1.
        /// </summary>
        int Options { get; set; }
    }

    public interface IRemoteActionDefinition
    {
        int ID { get; set; }
        RemoteActionTypes Type { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string Location { get; set; }
        string ReferenceID { get; set; }
        int ServerID { get; set; }
        RemoteActionDefinitionOptions Options { get; set; }
        RemoteActionStatus Status { get; set; }
    }

    public interface IRemoteActionParameterDefinition
    {
        int ID { get; set; }
        string Name { get; set; }
        string DisplayName { get; set; }
        string DefaultValue { get; set; }
        string[] Values { get; set; }
        RemoteParameterTypes Type { get; set; }
        string ReferenceID { get; set; }
        RemoteParameterOptions Options { get; set; }
    }

    [Flags]
    public enum RemoteActionDefinitionOptions
    {
        None                            = 0, // RemoteActionDefinitionOptions.None /*     00 0000 000 */
        ExecutableAtCurrentServerOnly   = 1, // RemoteActionDefinitionOptions.ExcutableAtInitialServOnly /* 00 0000 001 */
    }
    /// <summary>
    /// This enum is not [Flags], so an executor is exactly one of the two kinds.
    /// </summary>
    public enum RemoteActionExecutorTypes
    {
        OnlyInApp = 0,
        TriggerByMessage = 1
    }

    [Flags]
    public enum RemoteActionOptions
    {
        None            = 0,
        PinNotRequired  = 1,
    }

    [Flags]
    public enum RemoteActionRecommendedOptions
    {
        None                = 0,
        AutomaticExecute    = 1,
    }

    /// <summary>
    /// Invalid = -1 leaves Inactive (0) as the default value.
    /// </summary>
    public enum RemoteActionStatus
    {
        Invalid = -1,
        Inactive = 0,
        Active = 1,
    }

    /// <summary>
    /// Every code is set explicitly from 0 to 13, so members can be reordered without changing
    /// their numbers.
    /// </summary>
    public enum RemoteActionTypes
    {
        Unknown                 = 0,
        TaskScheduler           = 1,
        CommandLine             = 2,
        Batch                   = 3,
        Orchestrator            = 4,
        SCSMAction              = 5,
        SCOMTask                = 6,
        HPSMTask                = 7,
        HPOOFlow                = 8,
        Script                  = 9,
        ServiceNow              = 10,
        BMCRTask                = 11,
        Function                = 12,
        Http                    = 13,
    }

    [Flags]
    public enum RemoteExecuteNextJobOptions
    {
        None                    = 0,
        ExecuteLocalJobsOnly    = 1,
    }

    [Flags]
    public enum RemoteJobOptions
    {
        None                    = 0, //RemoteJobOptions.None
        CreatedFromCloudTeam    = 1,  //RemoteJobOptions.CreatedFromCloudTeam
    }

    public enum RemoteJobStatus
    {
        Inactive    = 0, // RemoteJobStatus.Inactive
        Ready       = 1, // RemoteJobStatus.Ready
        Running     = 2, // RemoteJobStatus.Running
        Executed    = 3, // RemoteJobStatus.Executed
        Error       = 4, // RemoteJobStatus.Error
    }

    /// <summary>
    /// Required | Definite = 3 marks a parameter as both.
    /// </summary>
    [Flags]
    public enum RemoteParameterOptions
    {
        None        = 0,
        Required    = 1,
        Definite    = 2,
    }

    /// <summary>
    /// Unknown = -1 and String = 0, so an unset type reads as String; Boolean through Enumeration
    /// follow as 1 to 4.
    /// </summary>
    public enum RemoteParameterTypes
    {
        Unknown = -1,
        String = 0,
        Boolean,
        Integer,
        Flags,
        Enumeration
    }

    /// <summary>
    /// The zero member DoNotDisplay is the empty set, and only DisplayOnDashboard carries a bit.
    /// </summary>
    [Flags]
    public enum RemoteActionDashboardOptions
    {
        DoNotDisplay        = 0,
        DisplayOnDashboard  = 1,
    }
}
