/*
 * Stores named string settings in hidden inputs, one per key, rendered inside an invisible div so
 * their values travel with each form post. Keys must be registered with AddKey or AddKeys before
 * use. Every key is prefixed with SettingsID and "_" when SettingsID is set. A read returns a
 * value set during this request if there is one; otherwise it falls back to the posted form value.
 * Typed helpers store booleans as "1" or "0" and integers as text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.PageSettings
{
    [DefaultProperty("Text"), ToolboxData("<{0}:WebPageSettings runat=server></{0}:WebPageSettings>")]
    public class WebPageSettings : System.Web.UI.WebControls.WebControl
    {
        Dictionary<string, HtmlInputHidden> m_hiddenFields = new Dictionary<string, HtmlInputHidden>();
        /// <summary>
        /// Records whether the setter has assigned a key's value. This lets an empty value set on
        /// purpose be told apart from a field that has not been filled yet.
        /// </summary>
        Dictionary<string, bool> m_hiddenFieldsValuesSet = new Dictionary<string, bool>();
        private string m_strSettingsId;

        public Dictionary<string, HtmlInputHidden> HiddenFields
        {
            get
            {
                return m_hiddenFields;
            }
        }

        /// <summary>
        /// Unregistered keys read as null, and all keys read as empty when there is no Page. Pass
        /// unprefixed names, because GetKey adds the prefix here.
        /// </summary>
        public string this[string strKey]
        {
            get
            {
                strKey = GetKey(strKey);
                if (!m_hiddenFields.ContainsKey(strKey))
                    return null;
                else if (Page == null)
                    return string.Empty;
                else
                {
                    HtmlInputHidden hiddenField = m_hiddenFields[strKey];
                    // An empty value that was never set is looked up in the posted form, giving an
                    // empty string when the key was not posted.
                    if (hiddenField.Value == string.Empty && !m_hiddenFieldsValuesSet[strKey])
                    {
                        string strHiddenId = GetFormKey(hiddenField);
                        string strHiddenValue = this.Page.Request.Form[strHiddenId];
                        if (strHiddenValue == null)
                            return string.Empty;
                        else
                            return strHiddenValue;
                    }
                    else
                    {
                        return hiddenField.Value;
                    }
                }
            }
            set
            {
                strKey = GetKey(strKey);
                // Writing an unregistered key throws ApplicationException rather than adding the
                // key.
                if (!m_hiddenFields.ContainsKey(strKey))
                    throw new ApplicationException("Key not found");
                else
                {
                    m_hiddenFields[strKey].Value = value;
                    m_hiddenFieldsValuesSet[strKey] = true;
                }
            }
        }
        public string SettingsID
        {
            get
            {
                return m_strSettingsId;
            }
            set
            {
                m_strSettingsId = value;
            }
        }
        /// <summary>
        /// The returned keys already carry the SettingsID prefix, so passing them back to the
        /// indexer would prefix them again.
        /// </summary>
        public string[] StateKeys
        {
            get
            {
                List<string> keysList = new List<string>(m_hiddenFields.Keys);
                return keysList.ToArray();
            }
        }

        /// <summary>
        /// With SettingsID "grid", the key "sort" becomes "grid_sort". Changing SettingsID after
        /// keys are added means later lookups no longer find them.
        /// </summary>
        public string GetKey(string strKey)
        {
            if (m_strSettingsId != null)
                return m_strSettingsId + "_" + strKey;
            else
                return strKey;
        }

        public void AddKeys(System.Collections.Generic.IEnumerable<string> keysList)
        {
            foreach (string strKey in keysList)
                AddKey(strKey);
        }

        public void AddKeys(string[] keysList)
        {
            foreach (string strKey in keysList)
                AddKey(strKey);
        }

        public void AddKey(string strKey)
        {
            strKey = GetKey(strKey);
            // Duplicate keys are ignored. Each new key's hidden input takes the prefixed key as
            // its ID and starts as not set.
            if (!m_hiddenFields.ContainsKey(strKey))
            {
                HtmlInputHidden hiddenField = new HtmlInputHidden();
                hiddenField.ID = strKey;
                m_hiddenFields.Add(strKey, hiddenField);
                Controls.Add(hiddenField);
                m_hiddenFieldsValuesSet.Add(strKey, false);
            }
        }

        /// <summary>
        /// Returns the first posted key that ends with the control's ID, or an empty string if none
        /// does or there is no Page.
        /// </summary>
        private string GetFormKey(Control control)
        {
            if (this.Page != null)
            {
                string hiddenId = string.Format("{0}", control.ID);
                foreach (string strKey in Page.Request.Form.AllKeys)
                {
                    if (strKey != null && strKey.Length >= hiddenId.Length && strKey.Substring(strKey.Length - (hiddenId.Length)).Equals(hiddenId))
                        return strKey;
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        public bool GetValueBool(string strKey)
        {
            string strValue = this[strKey];
            // Only the exact text "1" counts as true. Missing, empty and any other text give
            // false.
            bool bRet = !String.IsNullOrEmpty(strValue) && strValue.Equals("1");
            return bRet;
        }

        public int GetValueInt(string strKey)
        {
            string strValue = this[strKey];
            // Missing or empty values give -1. Non-numeric text makes int.Parse throw.
            if (!String.IsNullOrEmpty(strValue))
                return int.Parse(strValue);
            else
                return -1;
        }

        public void SetValue(string strKey, string strValue)
        {
            this[strKey] = strValue;
        }

        public void SetValue(string strKey, bool bValue)
        {
            this[strKey] = (bValue) ? "1" : "0";
        }

        public void SetValue(string strKey, int iValue)
        {
            this[strKey] = iValue.ToString();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            // The wrapper hides every child hidden input while still sending it with the form.
            output.Write("<div style='display:none'>");
            foreach (System.Web.UI.Control control in Controls)
                control.RenderControl(output);
            output.Write("</div>");
        }
    }
}
