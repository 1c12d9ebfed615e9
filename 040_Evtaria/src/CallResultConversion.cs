/*
 * Extension that maps a CallResult onto the PageMethodResult shape used by page methods.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;

public static class CallResultConversion
{
    public static PageMethodResult ToPageMethodResult(this CallResult callResult)
    {
        PageMethodResult methodResult = new PageMethodResult();
        // Only CallStatuses.Error maps to ERROR; every other status becomes OK.
        methodResult.Status = callResult.Status == CallStatuses.Error ? PageMethodResult.PAGE_METHOD_STATUS_ERROR : PageMethodResult.PAGE_METHOD_STATUS_OK;
        methodResult.StatusDescription = callResult.GetStatusDescription();
        methodResult.StatusTitle = callResult.GetStatusDescriptionTitle();

        // Result is filled only for results implementing ICallResultData; otherwise it stays null.
        if (callResult is ICallResultData)
        {
            object data = (callResult as ICallResultData).GetData();
            methodResult.Result = data;
        }
        return methodResult;
    }
}
