/*
 * A concrete BusinessConfigurationBase that reports IsNew as false and inherits all of its
 * parameter handling unchanged from its base class.
 */
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Configuration.Items;

using Evtaria.Common.Collections;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    public class BusinessConfiguration : BusinessConfigurationBase
    {
        #region properties

        public override bool IsNew
        {
            get { return false; }
        }

        #endregion
    }
}
