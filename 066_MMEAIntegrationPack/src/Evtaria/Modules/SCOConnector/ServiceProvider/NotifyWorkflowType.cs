/*
 * Numbered workflow kinds a message can request; codes 0 to 8 run without gaps, and a second group
 * starts at 20.
 */
namespace Evtaria.Modules.SCOConnector.ServiceProvider
{
    public enum NotifyWorkflowType
    {
        EMail = 0,
        SMS = 1,
        IM = 2,
        Push = 3,
        Voice = 4,
        FF = 5,
        FM = 6,
        Ticket = 7,
        CB = 8,
        RunbookOwner = 20,
        RunbookInitiator = 21,
        UserOrGroup = 22
    }
}
