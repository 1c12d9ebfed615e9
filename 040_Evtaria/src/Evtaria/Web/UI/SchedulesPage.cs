/*
 * Declares, on an abstract tabbed page base, two action values and one task value.
 */
namespace Evtaria.Web.UI
{

    public abstract class SchedulesPage : TabbedBasePage
    {
        public enum Actions
        {
            AccountSelection,
            ShowDutyManagement,
        }

        public enum Tasks
        {
            AddScheduleManager,
        }
    }
}
