/*
 * Phone validation states; NotValidated is 0, so a default value reads as NotValidated.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    public enum PhoneAddressValidationStatus
    {
        NotValidated                = 0,
        Validated                   = 1,
        CountryNotSupported         = 2
    }
}
