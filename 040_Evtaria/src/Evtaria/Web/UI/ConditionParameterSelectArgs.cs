/*
 * Declares two event-handler delegate shapes and the argument object for the first one. That
 * object carries the selected condition, which the constructor sets once; the private setter
 * leaves it read-only to other code.
 */
namespace Evtaria.Web.UI
{
    public delegate void ConditionParameterSelectedDelegate(object sender, ConditionParameterSelectArgs args);

    public delegate void CompositionParameterClickDelegate(object sender, CompositionParameterClickEventArgs e);

    /// <summary>
    /// The condition whose parameter the user clicked.
    /// </summary>
    public class ConditionParameterSelectArgs : System.EventArgs
    {
        public ConditionParameterSelectArgs(Evtaria.Xml.Xsl.XslCondition condition)
        {
            Condition = condition;
        }

        public Evtaria.Xml.Xsl.XslCondition Condition { get; private set; }
    }
}
