/*
 * Codes for the color theme and for home page property kinds and options, each defaulting to its 0
 * member.
 */
namespace Evtaria.Models.PageFrame
{
    public enum ColorThemes
    {
        Classic = 0,
        Dark
    }

    public enum HomePropertyOptions
    {
        None = 0,
    }

    public enum HomePropertyTypes
    {
        Endpoints = 0,
        SystemContactAddresses
    }
}
