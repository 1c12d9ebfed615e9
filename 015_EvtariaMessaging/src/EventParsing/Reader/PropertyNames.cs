namespace Evtaria.Messaging.EventParsing.Reader
{
    /// <summary>
    /// Parameter names the default readers look for, in order of preference; names compare
    /// without case.
    /// </summary>
    internal static class PropertyNames
    {
        public static readonly string[] TitleTags = { "title", "subject", "summary", "name" };

        public static readonly string[] TextTags = { "text", "description", "message", "body", "details" };

        public static readonly string[] S4CategoryTags = { "X-S4-Category", "category" };
    }
}
