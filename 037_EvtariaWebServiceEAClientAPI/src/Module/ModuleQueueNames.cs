/*
 * Holds the two queue name strings, EAClientApi and EAClientApiRest, as constants.
 */
namespace Evtaria.WebService.EAClientAPI.Module
{
    public class ModuleQueueNames
    {
        #region Constants

        public const string EAClientApi = "mmeaclientapi";
        public const string EAClientApiRest = "mmeaclientapirest";

        #endregion Constants
    }
}
