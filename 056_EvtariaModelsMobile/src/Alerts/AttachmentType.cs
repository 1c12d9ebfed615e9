/*
 * Attachment kinds; after Unknown = 0 the values count up implicitly, so Pdf is 6.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum AttachmentType
    {
        Unknown = 0,      
        Image,            
        Text,             
        URL,              
        Audio,            
        Video,            
        Pdf               
    }
}
