using System;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Represents parts of an AttributeComposition
    /// </summary>
    [Serializable]
    public class CompositionContentPart
    {
        /// <summary>
        /// Content
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Type word or parameter
        /// </summary>
        public CompositionContentPartTypes Type { get; set; }

        /// <summary>
        /// Parameter
        /// </summary>
        public CompositionParameter Parameter { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strContent">The content of the simple word</param>
        /// <param name="type">Should be CompositionContentPartTypes.Word</param>
        public CompositionContentPart(string strContent, CompositionContentPartTypes type)
        {
            // Type is taken as given; nothing checks that it matches the constructor used.
            Content = strContent;
            Type = type;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameter">A composition parameter</param>
        /// <param name="type">Should be CompositionContentPartTypes.Parameter</param>
        public CompositionContentPart(CompositionParameter parameter, CompositionContentPartTypes type)
        {
            // Content stays null for parameter parts.
            Parameter = parameter;
            Type = type;
        }

        /// <summary>
        /// Returns weather the given object equals this object
        /// </summary>
        /// <param name="obj">The object to compare</param>
        /// <returns>True if equals other wise false</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is CompositionContentPart))
            {
                return false;
            }

            CompositionContentPart partObject = obj as CompositionContentPart;

            // Type, Content and Parameter are compared; GetHashCode is not overridden to match.
            return partObject.Type == this.Type && partObject.Content == this.Content
                && object.Equals(partObject.Parameter, this.Parameter);
        }
    }
}
