/*
 * A HiddenField whose posted value is read as a semicolon-separated list of integer IDs, exposed
 * as PostedIds once postback data has loaded; rendering is left to the base class.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Controls.EnhancedAspNetControls
{
    [ToolboxData("<{0}:WebControlHiddenFieldItems runat=server></{0}:WebControlHiddenFieldItems>")]
    public class WebControlHiddenFieldItems : HiddenField
    {
        private int[] m_arrayPostedIds;
        /// <summary>
        /// Null until a posted value parses without error.
        /// </summary>
        public int[] PostedIds { get { return m_arrayPostedIds; } }

        public WebControlHiddenFieldItems()
        {
            
        }

            
        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // The base call updates Value and reports whether it changed; parsing the IDs does not
            // affect that result.
            bool bPostBackValueChanged = base.LoadPostData(postDataKey, postCollection);
            //get ids
            try
            {
                List<int> listHiddenIds = new List<int>();
                // Empty segments are skipped, so '3;;7;' gives [3, 7] and an empty value gives an
                // empty array.
                foreach (string str in base.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // int.Parse throws on any non-integer segment; the catch then leaves PostedIds
                    // at its previous value, so one bad entry discards the whole list.
                    listHiddenIds.Add(int.Parse(str));
                }
                m_arrayPostedIds = listHiddenIds.ToArray();
            }
            catch (Exception)
            {
            }
            return bPostBackValueChanged;
        }
        public override void RenderControl(HtmlTextWriter output)
        {
            base.RenderControl(output);
        }
    }
}
