using System.Web.Script.Serialization;
using System.Web.UI;
using Evtaria.Models.OnCall;

namespace Evtaria.Web.UI.OnCall
{
    /// <summary>
    /// Serves the rotation of the request's "id" to the page's script: BindData loads it, and the
    /// control writes it as the script variable onCallRotation.
    /// </summary>
    public class OnCallRotationDataServer : Control
    {
        public OnCallRotationInfo Rotation { get; private set; }

        /// <summary>
        /// Loads the rotation; a bound control reloads it only with bForceReload.
        /// </summary>
        public void BindData(bool bForceReload)
        {
            int nRotationID;
            if ((Rotation == null || bForceReload) && int.TryParse(Page.Request.QueryString["id"], out nRotationID))
                Rotation = OnCallManager.GetRotation(nRotationID);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<script type=\"text/javascript\">var onCallRotation = ");
            writer.Write(new JavaScriptSerializer().Serialize(Rotation));
            writer.Write(";</script>");
        }
    }
}
