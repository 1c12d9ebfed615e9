/*
 * Phone number validation states; NotValidated is 0, so it is the default.
 */
namespace Evtaria.Net.Jalrolio.Models.Users
{
    public enum PhoneAddressValidationStatus
    {
        NotValidated = 0,
        Validated = 1,
        CountryNotSupported = 2
    }
}
