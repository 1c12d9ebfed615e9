namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    /// <summary>
    /// Any is 0, so one matching keyword is enough unless All is set.
    /// </summary>
    public enum KeywordMatchingType
    {
        Any             = 0,
        All             = 1
    }
}
