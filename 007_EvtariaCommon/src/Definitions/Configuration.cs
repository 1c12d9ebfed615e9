namespace Evtaria.Common.Definitions
{
    /// <summary>
    /// Rules of the modules' configuration.
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// Characters that a configuration parameter's name can't hold: the name is written into
        /// XML attributes and XPath expressions.
        /// </summary>
        public static readonly char[] CONFIG_PARAM_NAME_INVALID_CHARS = { '\'', '"', '[', ']', '/', '\\', '@', '<', '>', '&' };
    }
}
