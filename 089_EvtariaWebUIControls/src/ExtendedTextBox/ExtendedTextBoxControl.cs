using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using Evtaria.Web.Helper;
using System.Resources;

namespace Evtaria.Web.UI.Controls.ExtendedTextBox
{
    /// <summary>
    /// An extended text box control
    /// </summary>
    public class ExtendedTextBoxControl : TextBox, IPostBackEventHandler
    {
        /// <summary>
        /// A method with this signature should get called whenever enter was pressed and the extended text
        /// box is focused
        /// After the method has been called, the PostBack event is passed to the server.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void EnterPressedDelegate(object sender, System.EventArgs e);

        /// <summary>
        /// Fires when the enter key was pressed and the textbux is on focus
        /// </summary>
        public event EnterPressedDelegate EnterPressed;

        /// <summary>
        /// Adds the client side enter key handler
        /// </summary>
        protected override void CreateChildControls()
        {
            // Enter triggers a postback with the argument "enter" and returns false so the browser
            // does not also submit the form by its default button.
            this.Attributes.Add(
                "onkeydown",
                string.Format("if (ExtendedTextBox_CheckEnter(event) == true) {{{0}; return false; }}; return true;", 
                    this.Page.ClientScript.GetPostBackEventReference( this, "enter" )));

            base.CreateChildControls();
        }

        /// <summary>
        /// Handles the post back event
        /// </summary>
        /// <param name="eventArgument"></param>
        public void RaisePostBackEvent(string eventArgument)
        {
            // Only the "enter" argument raises EnterPressed; other arguments and a missing handler
            // are ignored.
            if (eventArgument != null && eventArgument.Equals("enter") && EnterPressed != null)
            {
                EnterPressed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles the PreRender event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // The client check function ships through the ScriptManager when one is present,
            // otherwise through the page's client script manager.
            if (ScriptManager.GetCurrent(this.Page) != null)
            {
                ScriptManager.RegisterClientScriptResource(
                    this.Page,
                    this.GetType(),
                    WebResources.RESOURCE_ExtendedTextBox_js);
            }
            else
            {
                this.Page.ClientScript.RegisterClientScriptResource(
                    this.GetType(),
                    WebResources.RESOURCE_ExtendedTextBox_js);
            }

            base.OnPreRender(e);
        }
    }
}
