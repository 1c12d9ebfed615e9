/*
 * Remote parameter value kinds, numbered explicitly from 0 to 4.
 */
namespace Evtaria.Models.Mobile.RemoteAction
{
    public enum RemoteParameterTypes {
        String = 0,                   
        Boolean = 1,                  
        Integer = 2,
        Flags = 3,                    
        Enumeration = 4
    }
}
