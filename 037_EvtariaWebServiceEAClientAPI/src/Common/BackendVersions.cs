/*
 * Numbers the backend versions, with Unknown at zero, so an unset field reads as Unknown.
 */
namespace Evtaria.WebService.EAClientAPI.Common
{
    public enum BackendVersions
    {
        Unknown = 0,
        EA2010 = 1,
        EA2011 = 2,
        EA2012SR2 = 3,
    }
}
