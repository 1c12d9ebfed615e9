/*
 * Names the authentication modes; AuthenticationModesExtensions turns each value into capability
 * checks.
 */
namespace Evtaria.Web.Authentication
{
    public enum AuthenticationModes
    {
        None,
        Adfs,
        Aad,
        AadHybrid,
        Windows,
        FederationTokenAndForms,
        Authentication_Active_Single_Sign_On,
        Active_Directory,
        Enterprise
    }
}
