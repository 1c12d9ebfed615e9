/*
 * Modification marker for an item. None is 0, so unmarked items default to unchanged.
 */
namespace Evtaria.Web.UI
{
    public enum ModificationIndicators
    {
        None = 0,
        New = 1,
        Changed = 2,
        Deleted = 3,
    }
}
