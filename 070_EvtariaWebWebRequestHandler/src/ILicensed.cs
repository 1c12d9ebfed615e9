namespace Evtaria.Web.WebRequestHandler
{
    /// <summary>
    /// Implemented by classes for which license information is processed.
    /// </summary>
    public interface ILicensed
    {
        string LicenseName { get; }
        /// <summary>
        /// The boolean result reports whether the license info was accepted.
        /// </summary>
        bool VerifyAndHandleLicenseInfo(EALicenseInfo licenseInfo);
        string GenerateSignature(string strText);
    }
}
