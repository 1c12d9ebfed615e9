/*
 * Device platforms; None is 0 and the others count up implicitly to 5.
 */
namespace Evtaria.Models.Mobile.Common 
{  
    public enum DeviceTypes
    {
        None = 0,                        
        Windows,                        
        WindowsPhone,                    
        Android,    
        iOS, 
        BlackBerry,
    }
}
