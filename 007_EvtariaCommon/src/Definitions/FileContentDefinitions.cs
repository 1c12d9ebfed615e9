using System;

namespace Evtaria.Common.Definitions
{
    /// <summary>
    /// How FileContent.Encoding stores a file's content: as text or as the binary column.
    /// </summary>
    public enum ContentEncodingTypes
    {
        Text = 0,
        Binary = 1
    }

    /// <summary>
    /// FileContent.Type: a persistent file stays with the configuration it belongs to.
    /// </summary>
    public enum MediaObjectTypes
    {
        Temporary = 0,
        Persistent = 1
    }

    [Flags]
    public enum FileContentOptionFlags
    {
        None = 0
    }

    [Flags]
    public enum ModuleConfigurationItemOptionFlags
    {
        None = 0
    }
}
