/*
 * Tracks search input controls so they can be marked invalid and restored. Each FieldSearch pairs
 * a control with its error tooltip, its tooltip at registration time and an invalid flag. SetError
 * sets the flag, swaps in the error tooltip and adds the "invalidSearchValue" class; ClearError
 * undoes all three. Reset clears every field, and IsInvalid reports whether any field is flagged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;

    public class FieldSearch
    {
        public string ErrorText { get; private set; }
        public WebControl Control { get; private set; }
        public bool IsInvalid { get; set; }
        public string DefaultTooltip { get; set; }

        public FieldSearch(WebControl control, string strErrorText)
        {
            Control = control;
            ErrorText = strErrorText;
        }
    }

    public class SearchFields
    {
        private readonly List<FieldSearch> m_listSearchFields = new List<FieldSearch>();
        public List<FieldSearch> Fields
        {
            get { return m_listSearchFields; }
        }

        public bool IsInvalid
        {
            // False for an empty list.
            get { return m_listSearchFields.Any(s => s.IsInvalid); }
        }

        public void Reset()
        {
            foreach (var field in m_listSearchFields)
            {
                ClearError(field);
            }
        }

        public void AddControl(WebControl control, string strErrorText)
        {
            var field = new FieldSearch(control, strErrorText);
            // The tooltip captured here is what ClearError restores, so tooltip changes made after
            // registration are overwritten.
            field.DefaultTooltip = control.ToolTip;
            m_listSearchFields.Add(field);
        }

        public void SetTitleError(Evtaria.Web.UI.HeaderControl header)
        {
            // Only sets the warning header; it does not look at the fields.
            header.SetHeader(Resources.UserMessages.HEADER_WARN_INVALID_SEARCH_VALUES, Evtaria.Web.UI.HeaderTypes.Warning);
        }
        
        public void ClearError(WebControl control)
        {
            // Controls are matched by reference and the first match wins; controls that were never
            // registered are ignored.
            FieldSearch field = m_listSearchFields.Where(f => f.Control == control).FirstOrDefault();
            if (field != null)
            {
                ClearError(field);
            }
        }

        public void ClearError(FieldSearch field)
        {
            WebControl control = field.Control;
            if (control.CssClass.IndexOf("invalidSearchValue") != -1)
            {
                // Removing the class leaves its separating space, so "box invalidSearchValue"
                // becomes "box ".
                control.CssClass = control.CssClass.Replace("invalidSearchValue", "");
            }
            control.ToolTip = field.DefaultTooltip;
            field.IsInvalid = false;
        }

        public void SetError(WebControl control)
        {
            FieldSearch searchField = m_listSearchFields.Where(s => s.Control == control).FirstOrDefault();
            if (searchField != null)
            {
                searchField.IsInvalid = true;
                searchField.Control.ToolTip = searchField.ErrorText;
                if (searchField.Control.CssClass.IndexOf("invalidSearchValue") == -1)
                {
                    // The guard keeps the class from being appended twice on repeated errors.
                    searchField.Control.CssClass += " invalidSearchValue";
                }
            }
        }
    }
