/*
 * Carries a time frame to validate, and receives back a validity flag and error message.
 */
using System;
using System.Web;

public class TimeFrameValidationEventArgs : EventArgs
{
    public TimeFrameInfo TimeFrame { get; set; }
    public bool IsValid { get; set; }
    public String ErrorMessage { get; set; }
    public int NotificationProfileID { get; set; }
}
