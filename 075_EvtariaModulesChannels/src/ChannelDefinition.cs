/*
 * Holds a channel's descriptive metadata and runtime settings as plain settable properties with no
 * validation. A channel exposes it through IChannel.Definition.
 */
using System;
using System.Resources;
using Evtaria.Common.Definitions;

namespace Evtaria.Modules.Channels
{
    [Serializable]
    public class ChannelDefinition
    {
        public string Name
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string DescriptionLong
        {
            get;
            set;
        }

        public string[] Tags
        {
            get;
            set;
        }
        
        public string Icon
        {
            get;
            set;
        }

        /// <summary>
        /// Left unset, this is PollingModes.Off, the enum's zero value. Likewise
        /// HighAvailabilityMode starts as ActivePassive and Options as None.
        /// </summary>
        public PollingModes PollingMode
        {
            get;
            set;
        }
        
        public HighAvailabilityModes HighAvailabilityMode
        {
            get;
            set;
        }

        public MediaType.MediaTypes MediaTypes
        {
            get;
            set;
        }

        public ChannelOptions Options
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing here assigns it, so it stays null until set, like every other reference-typed
        /// property in this class.
        /// </summary>
        public ResourceManager ResourceManager
        {
            get;
            set;
        }
    }
}
