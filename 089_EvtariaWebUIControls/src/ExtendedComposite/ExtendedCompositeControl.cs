using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI;
using Evtaria.Web.Http;

namespace Evtaria.Web.UI.Controls.ExtendedComposite
{
    /// <summary>
    /// An extended composite control
    /// </summary>
    [ToolboxData("<{0}:ExtendedCompositeControl runat=server></{0}:ExtendedCompositeControl>")]
    public class ExtendedCompositeControl : CompositeControl
    {
        /// <summary>
        /// Args for the control creating event
        /// </summary>
        public class ControlCreatingEventArgs : EventArgs
        {
            /// <summary>
            /// gets the control being created
            /// </summary>
            public Control ControlBeingCreated 
            { 
                get; 
                private set; 
            }

            /// <summary>
            /// CTOR
            /// </summary>
            /// <param name="controlBeingCreated"></param>
            public ControlCreatingEventArgs(Control controlBeingCreated)
            {
                this.ControlBeingCreated = controlBeingCreated;
            }
        }

        /// <summary>
        /// A delegate called whenever child controls were created
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ChildControlCreatingDelegate(object sender, ControlCreatingEventArgs e);

        /// <summary>
        /// Finds out if the child controls were already created
        /// </summary>
        public bool ChildControlsCreated { get; private set; }

        /// <summary>
        /// A delegate called whenever child controls were created
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ChildControlsCreatedDelegate(object sender, EventArgs e);

        /// <summary>
        /// Event fired when child controls were created
        /// </summary>
        public event ChildControlsCreatedDelegate ChildControlsCreatedEvent;



        /// <summary>
        /// Raises the ChildControlsCreatedEvent event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnChildControlsCreated(object sender, EventArgs e)
        {
            // Helpers that raise the creation events only when someone has subscribed; nothing in
            // this class calls them, so derived controls decide when they fire.
            if (ChildControlsCreatedEvent != null)
            {
                ChildControlsCreatedEvent(sender, e);
            }
        }

        /// <summary>
        /// A delegate called whenever all item child controls are created
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ChildItemControlsCreatedDelegate(object sender, EventArgs e);

        /// <summary>
        /// Event fired when all item child controls are created
        /// </summary>
        public event ChildItemControlsCreatedDelegate ChildItemControlsCreatedEvent;

        /// <summary>
        /// Raises the OnChildItemControlsCreated event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnChildItemControlsCreated(object sender, EventArgs e)
        {
            if (ChildItemControlsCreatedEvent != null)
            {
                ChildItemControlsCreatedEvent(sender, e);
            }
        }

        /// <summary>
        /// Event fired whenever a child control is created
        /// </summary>
        public event ChildControlCreatingDelegate ChildControlCreatingEvent;



        /// <summary>
        /// Raises the OnChildControlCreating event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnChildControlCreating(object sender, ControlCreatingEventArgs e)
        {
            if (ChildControlCreatingEvent != null)
            {
                ChildControlCreatingEvent(sender, e);
            }
        }

        /// <summary>
        /// A dictionary with the property values of
        /// the extended composite control which
        /// get stored in the session if required
        /// </summary>
        private Dictionary<string, object> m_dictSessionValues = new Dictionary<string, object>();

        /// <summary>
        /// Gets the dictionary of session values
        /// </summary>
        public Dictionary<string, object> SessionValues
        {
            get
            {
                return m_dictSessionValues;
            }
        }


        /// <summary>
        /// GetS the unique ID for the session values property
        /// </summary>
        public string SessionValuesId
        {
            get
            {
                // Session key derived from UniqueID, so two controls with the same UniqueID on
                // different pages share stored values.
                return this.UniqueID + "_SessionValues";
            }
        }

        /// <summary>
        /// Backing var
        /// </summary>
        private bool m_bEnableSessionState;

        /// <summary>
        /// Gets or sets the visible state in session
        /// </summary>
        [
        Bindable( true ),
        Category( "Behavior" ),
        DefaultValue( false ),
        Description( "Stores the values of the search fields and the show / hide state in the session if enabled.")
        ]
        public bool EnableSessionState
        {
            get
            {
                return m_bEnableSessionState;
            }

            set
            {
                m_bEnableSessionState = value;
            }
        }

        /// <summary>
        /// Ensures the child controls are created
        /// </summary>
        public void EnsureChildControls()
        {
            // Made public so containers can force child creation before reading child controls or
            // form values.
            base.EnsureChildControls();
        }

        /// <summary>
        /// The the form value of the given child control
        /// </summary>
        /// <param name="childControl"></param>
        /// <returns></returns>
        public string GetFormValue(Control childControl)
        {
            // Reads the posted value directly from the request form, usable before postback data
            // is loaded.
            return HttpFormHelper.GetFormValue(childControl, this.IdSeparator, this.ID);
        }

        /// <summary>
        /// Checks if the event target is for the specified control
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsEventTargetForControl(Control control)
        {
            Page currentPage = this.Page;

            // Only postbacks have an event target; a first request always yields false.
            if (currentPage != null && currentPage.IsPostBack == true)
            {
                System.Collections.Specialized.NameValueCollection nameValueCollection = currentPage.Request.Form;
                string strEventTarget = nameValueCollection["__EVENTTARGET"];

                // Prefix match on the child's UniqueID, so a control whose UniqueID starts with
                // another's UniqueID also matches.
                if (strEventTarget != null && strEventTarget.StartsWith(control.UniqueID) == true)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Overridden to set the child controls are created flag
        /// </summary>
        protected override void CreateChildControls()
        {
            // This flag shadows the base ChildControlsCreated and is set only after the base
            // creation has finished.
            base.CreateChildControls();

            // default:
            ChildControlsCreated = true;
        }

        /// <summary>
        /// Sets a session value
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        protected void SetSessionValue(string strKey, string strValue)
        {
            // Adds or overwrites, so repeated keys keep the last value.
            if (m_dictSessionValues.ContainsKey(strKey) == true)
            {
                m_dictSessionValues[strKey] = strValue;
            }
            else
            {
                m_dictSessionValues.Add(strKey, strValue);
            }
        }

        /// <summary>
        /// Sets a session value
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="objValue"></param>
        protected void SetSessionValue(string strKey, object objValue)
        {
            if (m_dictSessionValues.ContainsKey(strKey) == true)
            {
                m_dictSessionValues[strKey] = objValue;
            }
            else
            {
                m_dictSessionValues.Add(strKey, objValue);
            }
        }

        /// <summary>
        /// retrieves a session value
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        protected string GetSessionValue(string strKey)
        {
            if (m_dictSessionValues.ContainsKey(strKey) == true)
            {
                // A value stored under the key that is not a string comes back as null.
                return m_dictSessionValues[strKey] as string;
            }

            return null;
        }

        /// <summary>
        /// retrieves a session value
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        protected object GetSessionValueObject(string strKey)
        {
            if (m_dictSessionValues.ContainsKey(strKey) == true)
            {
                return m_dictSessionValues[strKey];
            }

            return null;
        }

        /// <summary>
        /// Sets a session value
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="bValue"></param>
        protected void SetSessionValue(string strKey, bool bValue)
        {
            if (m_dictSessionValues.ContainsKey(strKey) == true)
            {
                m_dictSessionValues[strKey] = bValue;
            }
            else
            {
                m_dictSessionValues.Add(strKey, bValue);
            }
        }

        /// <summary>
        /// gets a session value
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        protected bool GetSessionValueBool(string strKey)
        {
            if (m_dictSessionValues.ContainsKey(strKey) == true)
            {
                // Throws when a non-bool value is stored under the key; a missing key gives false.
                return (bool)m_dictSessionValues[strKey];
            }

            return false;
        }

        /// <summary>
        /// Clears all session values
        /// </summary>
        protected virtual void ClearSessionValues()
        {
            // Without an HTTP context or session nothing is cleared, including the in-memory
            // values.
            if (System.Web.HttpContext.Current != null &&
                System.Web.HttpContext.Current.Session != null)
            {
                System.Web.HttpContext.Current.Session[SessionValuesId] = null;
                m_dictSessionValues.Clear();
            }
        }

        /// <summary>
        /// Restores the state from the session
        /// </summary>
        protected virtual void RestoreStateFromSession()
        {
            if (EnableSessionState == false)
            {
                return;
            }

            if (System.Web.HttpContext.Current != null &&
                System.Web.HttpContext.Current.Session != null &&
                System.Web.HttpContext.Current.Session[SessionValuesId] != null)
            {
                // A session entry of another type makes the dictionary null, and later value calls
                // would throw.
                m_dictSessionValues = System.Web.HttpContext.Current.Session[SessionValuesId] as Dictionary<string, object>;
            }
        }

        /// <summary>
        /// Saves the state in the session
        /// </summary>
        protected virtual void SaveStateInSession()
        {
            if (EnableSessionState == false)
            {
                return;
            }

            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Session != null)
            {
                // Stores the live dictionary, so later changes in this request also show in the
                // session object.
                System.Web.HttpContext.Current.Session[SessionValuesId] = m_dictSessionValues;
            }
        }

        /// <summary>
        /// Handles the init event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Restored in Init, before child controls or postback data can read the values.
            RestoreStateFromSession();
        }

        /// <summary>
        /// Handles the pre render event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Saved after base PreRender, so values set during the control's own PreRender
            // handling are kept.
            SaveStateInSession();
        }
    }
}
