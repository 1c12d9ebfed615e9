/*
 * File reference kinds; Unknown is 0, followed by 1 and 2.
 */
namespace Evtaria.Models.Mobile.Files
{
    public enum FileReferenceType
    {
        Unknown = 0,     
        Annotation,      
        Response
    }
}
