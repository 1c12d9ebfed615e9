/*
 * Upload kinds: Annotation is 0 and User is 1.
 */
namespace Evtaria.Models.Mobile.Files.Enumerations
{
    public enum UploadTypes {
        Annotation = 0,
        User = 1
    }
}
