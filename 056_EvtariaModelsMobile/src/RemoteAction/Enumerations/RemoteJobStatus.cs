namespace Evtaria.Models.Mobile.RemoteAction.Enumerations
{
    /// <summary>
    /// Explicit numbers, and Inactive is 0, so it is the default value.
    /// </summary>
    public enum RemoteJobStatus
    {
        Inactive = 0,  	/*Ignored, disabled*/                          
        Ready   = 1,   	/* Preready to be executed */                  
        Running = 2,   	/* Currently running */                       
        Executed= 3,   	/* Successfull */                               
        Error   = 4     /* Erratic */
    }
}
