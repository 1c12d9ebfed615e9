namespace TAPIEXLib
{
    using System;
    using System.Runtime.InteropServices;

    // The types below are named by the declarations in Interop.TAPIEXLib.cs. No code calls a
    // member of them, so they are declared without members; the type library's GUIDs are not
    // known here, so they carry none.

    /// <summary>
    /// A call handed back by IConfRelatedCalls.Item.
    /// </summary>
    [TypeLibType(((System.Int16)(4160)))]
    public interface ITAPICall
    {
    }

    /// <summary>
    /// A dialing location handed back by IEnumLocation.Item.
    /// </summary>
    [TypeLibType(((System.Int16)(4160)))]
    public interface ILocationInfo
    {
    }

    /// <summary>
    /// A line address handed back by IEnumTAPIAddress.Item.
    /// </summary>
    [TypeLibType(((System.Int16)(4160)))]
    public interface ITAPIAddress
    {
    }

    /// <summary>
    /// A text-to-speech engine mode handed back by IEnumTTSEngineModeInfo.Item.
    /// </summary>
    [TypeLibType(((System.Int16)(4160)))]
    public interface ITTSEngineModeInfo
    {
    }

    /// <summary>
    /// The coclass of one call forwarding entry, used by IAddressState and IForwardList.
    /// </summary>
    [TypeLibType(((System.Int16)(4160)))]
    public interface ForwardEntry
    {
    }

    /// <summary>
    /// Bit masks of the type library; the values arrive as the native integers, so no member is
    /// needed to carry them.
    /// </summary>
    [Flags]
    public enum LINEMEDIAMODE
    {
    }

    [Flags]
    public enum LINEFEATURE
    {
    }

    [Flags]
    public enum LINEDEVSTATUSFLAGS
    {
    }

    [Flags]
    public enum LINEADDRFEATURE
    {
    }
}
