/*
 * Defines the custom X-Evtaria header names for authorization, device type and device version.
 */
using System;
using System.Net;

namespace Evtaria.Net
{
    public static class EvtariaHeaderNames
    {
        public const string Authorization = "X-Evtaria-Authorization";
        public const string DeviceType = "X-Evtaria-DeviceType";
        public const string Version = "X-Evtaria-DeviceVersion";
    }
}
