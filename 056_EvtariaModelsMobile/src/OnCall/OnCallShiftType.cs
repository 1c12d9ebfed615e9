namespace Evtaria.Models.Mobile.OnCall
{
    /// <summary>
    /// No explicit numbers: Primary is 0, Backup 1 and StandIn 2, and Primary is the default.
    /// </summary>
    public enum OnCallShiftType
    {
        Primary,        //Consider on call
        Backup,         //Consider backup
        StandIn         //Consider stand-in
    }
}
