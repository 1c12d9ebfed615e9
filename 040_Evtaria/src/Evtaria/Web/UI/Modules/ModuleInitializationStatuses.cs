/*
 * Module initialization outcomes, implicitly numbered from Undefined 0 to Error 5.
 */
namespace Evtaria.Web.UI.Modules
{
    public enum ModuleInitializationStatuses
    {
        Undefined,
        ComponentInformationNotReturnedFromKernel,
        NotLicensed,
        NotLoaded,
        Initialized,
        Error
    }
}
