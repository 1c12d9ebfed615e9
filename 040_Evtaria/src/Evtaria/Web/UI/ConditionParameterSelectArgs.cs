namespace Evtaria.Web.UI
{
    /// <summary>
    /// Both delegates take the (sender, args) event-handler shape used for composition events.
    /// </summary>
    public delegate void ConditionParameterSelectedDelegate(object sender, ConditionParameterSelectArgs args);

    public delegate void CompositionParameterClickDelegate(object sender, CompositionParameterClickEventArgs e);
}
