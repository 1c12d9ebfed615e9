namespace Evtaria.Net.Jalrolio
{
    /// <summary>
    /// Error codes that the API returns in an error response's code (ApiResult.ErrorCode).
    /// </summary>
    public enum ResultCodes
    {
        ALERT_NOT_FOUND = 404
    }
}
