/*
 * Contact media kinds; Other is 0 and the rest count up implicitly, so Email is 7 and MMS is 8.
 */
namespace Evtaria.Models.Mobile.Profiles.Enumerations
{
    public enum MediaTypes
    {
        Other = 0,                        
        SMS,                            
        VoiceCall,                        
        VoiceCallWork,                    
        VoiceCallHome,                    
        VoiceCallMobile,                
        InstantMessage,                    
        Email,                            
        MMS,
    }
}
