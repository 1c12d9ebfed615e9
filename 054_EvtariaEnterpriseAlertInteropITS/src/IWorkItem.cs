namespace Evtaria.EnterpriseAlert.Interop.ITSM
{
    /// <summary>
    /// Defines a work item. For more information cf. <see cref="WorkItemBase"/>.
    /// </summary>
    public interface IWorkItem
    {
    }
}
