/*
 * Shared enums for user state, legacy permissions, messages, modules, user options and scripting;
 * the [Flags] ones are combined with bitwise OR and tested with AND.
 */
using System;

namespace Evtaria.Common.Definitions
{
    [Flags]
    public enum UserStatus
    {
        /// <summary>
        /// Offline is zero, so HasFlag(Offline) is true for every value; test it by equality
        /// instead.
        /// </summary>
        Offline = 0,
        Online = 1,
        AlertingUnavailable = 2
    }

    [Flags]
    [Obsolete( "Use Models.AccessControl.PermissionTypes + Models.AccessControl.ScopeTypes instead" )]
    public enum Permissions
    {
        None = 0x00,
        Read = 0x01,
        Edit = 0x02,
        Add = 0x04,
        Delete = 0x08,
        /// <summary>
        /// All is 0x0F, the four basic rights; OwnAll below works out to 0x1B0.
        /// </summary>
        All = Read | Edit | Add | Delete,
        ReadOwn = 0x10,
        EditOwn = 0x20,
        AddOwn = 0x80,
        DeleteOwn = 0x100,
        OwnAll = EditOwn | ReadOwn | AddOwn | DeleteOwn,       
        Low = 0x200,
        Major = 0x400,
        Critical = 0x800,

        Activate = 0x1000,
        PermissionCheckUser = 0x8000,
        PermissionCheckOwner = 0x10000,
        PermissionDeny = 0x20000,
    }
    /// <summary>
    /// No explicit numbers: English is 0 and German 1, so adding a member anywhere but the end
    /// changes the stored values.
    /// </summary>
    public enum TextLanguages
    {
        English,
        German
    }

    public enum MessageTypes
    {
        User = 1,
        Command,
        Status,
        Info,
        Event
    }

    /// <summary>
    /// Numbering starts at 1 (transmitted is 12, floodProtected 13), so default(MessageStatuses),
    /// which is 0, matches no member.
    /// </summary>
    public enum MessageStatuses { none = 1, accepted, buffered, delivered, delivered_read, executed, failed, failed_final, notdelivered, rejected, stored, transmitted, floodProtected }

    public enum MessageDirection { MobileOriginated = 0, MobileTerminated };

    [Flags]
    public enum ModuleCategories
    {
        None = 0x0,
        Northbound = 0x1,
        Southbound = 0x2,
        /// <summary>
        /// System is 0x3, the union of Northbound and Southbound, so a flag test for either side
        /// also matches System.
        /// </summary>
        System = 0x3,
    }

    [Flags]
    public enum UserOptions
    {
        None = 0x00000000,
        SMPPSrvFraudProtectionEnabled = 0x00000001,
        SMPPSrvFullMsgLoggingEnabled = 0x00000002
    }

    [Flags]
    public enum UserNewInfos
    {
        None = 0x00000000,
        NewInfoAvailable = 0x00000001
    }

    [Flags]
    public enum UserNotifications
    {
        None = 0x00,
        SendIMViaSMSIfOffline = 0x01
    }


    public enum TimezoneFormats
    {
        None,
        Windows,
        Iana
    }

    public enum ScriptLanguage
    {
        JavaScript,
        VBScript
    }
    public enum TriggerEventTypes
    {
        ConnectorEvent,
        UserInboundEvent,
        SystemEvent
    }
}
