/*
 * Kinds of annotation an alert can carry: none, text, or image.
 */
using Evtaria.Modules.ChannelHost.ChannelTypes;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
    public enum AlertAnnotationTypes
    {
        None,
        Text,
        Image
    }
}
