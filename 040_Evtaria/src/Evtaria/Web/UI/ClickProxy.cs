using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Proxy control to handle click events
    /// from multiple sources
    /// Classes that can fire click events
    /// </summary>
    public class ClickProxy : WebControl, IPostBackEventHandler
    {
        /// <summary>
        /// Delegate that is fired on
        /// click event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Click arguments</param>
        public delegate void ClickDelegate(ClickProxy sender, ClickProxy.ClickArgs args);

        /// <summary>
        /// Fired when postback event is to be raised
        /// </summary>
        public event ClickDelegate Click;

        /// <summary>
        /// Caches items with clientside ids
        /// </summary>
        public Dictionary<string, object> Items
        {
            get
            {
                return m_dictItems;
            }
        }

        /// <summary>
        /// Caches items with clientside ids
        /// </summary>
        private Dictionary<string, object> m_dictItems = new Dictionary<string, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClickProxy"/> class.
        /// </summary>
        public ClickProxy() : base("span") { }

        /// <summary>
        /// Returns client code to cause a postback with no items
        /// </summary>
        public string GetClientClick()
        {
            // An empty event argument marks a click that carries no item.
            return Page.ClientScript.GetPostBackEventReference(this, string.Empty);
        }

        /// <summary>
        /// Returns client code to cause a postback of click
        /// event with given object and param
        /// Stores passed items
        /// </summary>
        /// <param name="objItem">Object to return on click</param>
        /// <param name="strId">Identifier of the ctrl</param>
        public string GetClientClick(object objItem, string strId)
        {
            // A repeated id overwrites the earlier item, so ids must be unique per item.
            Items[strId] = objItem;
            return Page.ClientScript.GetPostBackEventReference(this, strId);
        }

        /// <summary>
        /// Raises postback event
        /// </summary>
        /// <param name="eventArgument">Item id</param>
        public void RaisePostBackEvent(string eventArgument)
        {
            // With no handler attached the postback is silently ignored.
            if (Click == null) return;

            // An empty argument comes from the parameterless GetClientClick and raises Click with
            // no item.
            if (string.IsNullOrEmpty(eventArgument))
            {
                Click(this, new ClickArgs());
            }
            else if (Items.ContainsKey(eventArgument))
            {
                ClickArgs args = new ClickArgs(Items[eventArgument], eventArgument);
                Click(this, args);
            }
        }

        /// <summary>
        /// Holds arguments passed for click events
        /// </summary>
        public class ClickArgs : EventArgs
        {
            /// <summary>
            /// Item passed to post back event
            /// </summary>
            public object Item
            {
                get;
                private set;
            }

            /// <summary>
            /// Identifier of the control
            /// </summary>
            public string ID
            {
                get;
                private set;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ClickProxy.ClickArgs"/> class.
            /// </summary>
            public ClickArgs() { }

            /// <summary>
            /// Initializes a new instance of the <see cref="ClickProxy.ClickArgs"/> class.
            /// </summary>
            /// <param name="objItem">Clicked item</param>
            /// <param name="strID">Identifier of the control</param>
            public ClickArgs(object objItem, string strID)
            {
                Item = objItem;
                ID = strID;
            }
        }
    }
}
