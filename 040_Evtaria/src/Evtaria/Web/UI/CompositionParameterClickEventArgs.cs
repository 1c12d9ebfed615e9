using System;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Encapsulates the event's arguments for the <see cref="CompositionControl.ParameterClick"/> event.
    /// </summary>
    public class CompositionParameterClickEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the parameter that has been clicked on
        /// </summary>
        public CompositionParameter Parameter { get; private set; }

        /// <summary>
        /// Creates the EventArgs for the CompositionEvent
        /// </summary>
        /// <param name="parameter">The <see cref="CompositionParameter"/>
        /// the event occurred for.</param>
        public CompositionParameterClickEventArgs(CompositionParameter parameter) 
        {
            // The parameter is stored as given, so handlers receive the same instance that is held
            // in the composition.
            Parameter = parameter;
        }
    }
}
