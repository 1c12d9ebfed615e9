using System;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// typen für definition von content
    /// </summary>
    public enum CompositionContentPartTypes
    {
        Text      = 0,
        Parameter = 1,
    }

    /// <summary>
    /// English: Type of parameter.
    /// </summary>
    public enum CompositionParameterTypes
    {
        /// <summary>
        /// None is 0, so an unassigned parameter type reads as None; XPathParameter, File and
        /// Placeholder are 1 to 3.
        /// </summary>
        None = 0,
        /// <summary>
        /// English: XML dynamic value.
        /// </summary>
        XPathParameter = 1,
        File = 2,
        Placeholder = 3,
    }
}
