/*
 * Builds a list of check boxes inside a panel, each followed by a separate label that shows its
 * text, with an optional image on either side. The boxes are kept in a dictionary keyed by the
 * caller's ID, while each box's own ID is rewritten to the list ID, the separator and that key.
 * Lookups work on the unprefixed keys, and GetCheckedCheckBoxIDs and RemoveControlIdPrefixes strip
 * the prefix from posted or client IDs. At prerender the postback mode is applied to the boxes.
 * When MultiSelect is off, a client script keeps only one box checked, and the boxes can be
 * swapped for radio buttons in one group.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Evtaria.Web.UI.Controls.CheckBoxList
{
	[ToolboxData("<{0}:WebControlCheckBoxList runat=server></{0}:WebControlCheckBoxList>")]
    public class WebControlCheckBoxList : Panel
    {
        /// <summary>
        /// Holds the boxes in the order they were added, filled alongside the dictionary by
        /// AddCheckBox.
        /// </summary>
        private List<CheckBox> m_listCheckBoxes = new List<CheckBox>();
        /// <summary>
        /// Holds one label per added box; the label carries the box's text.
        /// </summary>
        private List<Label> m_listLabels = new List<Label>();
        /// <summary>
        /// Keyed by the ID as given before prefixing; the comparer is chosen in the constructor.
        /// </summary>
        private Dictionary<String, CheckBox> m_dictCheckBoxes;


        /// <summary>
        /// Checks the clicked input and unchecks every other input whose id starts with cbPrefix,
        /// so passing the list's ClientID covers all boxes of this list.
        /// </summary>
        private const String CLIENT_SCRIPT_BLOCK_SINGLECHECK = @"
            <script type=text/javascript> 
                function SingleCheck(cbPrefix, cbIDToCheck)
                {
                    var checkBoxes = document.getElementsByTagName('input');
                    for (i=0; i<checkBoxes.length; i++)
                    {
                        if (checkBoxes[i].id == cbIDToCheck)
                        {
                            checkBoxes[i].checked = true;
                        }
                        else if (checkBoxes[i].id.substring(0, cbPrefix.length) == cbPrefix)
                        {
                            checkBoxes[i].checked = false;                                        
                        }
                    }
                }
            </script>";

        /// <summary>
        /// Filled with the list's ClientID and the clicked box's ClientID, then appended to each
        /// box's onClick.
        /// </summary>
        private const String CLIENT_SCRIPT_FUNCTION_CALL_SINGLECHECK_PATTERN = @"SingleCheck('{0}', '{1}');";

        /// <summary>
        /// Together with the control type, this registration key makes the block render once per
        /// page even with several single-select lists.
        /// </summary>
        private const String CLIENT_SCRIPT_ID_SINGLECHECK = @"SingleCheck";

        public List<CheckBox> ListCheckBoxes { get { return m_listCheckBoxes; } }

        public List<Label> ListLabels { get { return m_listLabels; } }

        /// <summary>
        /// Browsers post only checked boxes, so matching form keys are the checked ones; each is
        /// returned without the prefix, e.g. list "Colors", separator "_", key "Colors_Red" gives
        /// "Red". A null collection gives null and no matches give an empty array. A temporary
        /// instance is created only to read ClientIDSeparator, which is an instance property.
        /// </summary>
        public static String[] GetCheckedCheckBoxIDs(String strCheckBoxListID, NameValueCollection parameters)
        {
            if (parameters == null)
            {
                return null;
            }

            String strPrefix = strCheckBoxListID + new WebControlCheckBoxList().ClientIDSeparator;
            StringCollection listIDs = new StringCollection();

            foreach (String strKey in parameters.AllKeys)
            {
                if (strKey.StartsWith(strPrefix))
                {
                    listIDs.Add(strKey.Substring(strPrefix.Length));
                }
            }

            String[] strReturn = new String[listIDs.Count];
            listIDs.CopyTo(strReturn, 0);

            return strReturn;
        }

        /// <summary>
        /// Maps each ID through RemoveControlIdPrefix and keeps the order.
        /// </summary>
        public String[] RemoveControlIdPrefixes(String[] strIds)
        {
            List<String> listIds = new List<String>();

            foreach (String strId in strIds)
            {
                listIds.Add(RemoveControlIdPrefix(strId));
            }

            return listIds.ToArray();
        }

        /// <summary>
        /// Removes the first occurrence of this list's ID plus separator wherever it appears, not
        /// only at the start: with ID "Colors", "Colors_Red" gives "Red". A string without it comes
        /// back unchanged.
        /// </summary>
        private String RemoveControlIdPrefix(String strId)
        {
            String strSubString = this.ID + this.ClientIDSeparator;
            Int32 nIndex = strId.IndexOf(strSubString);

            if (nIndex != -1)
            {
                return strId.Remove(nIndex, strSubString.Length);
            }
            
            return strId;
        }


        #region Additional functionality

        private String m_strCssClassLabel;

		private bool	m_bMultiSelect;

        public enum AutoPostBackMode
		{
			Off, 
			ForAllCheckBoxes, 
			Individual
		};

		private	AutoPostBackMode	m_AutoPostBack;

		private	bool	m_bUseRadioButtons;

		private	bool	m_bImageOnTheLeft;

		#endregion


		public WebControlCheckBoxList() : this(false)
		{
		}

		/// <summary>
		/// When true, keys compare ignoring case in the current culture, so "Red" and "red" name
		/// the same box for lookup and duplicate rejection. Defaults are multi-select on and no
		/// automatic postback.
		/// </summary>
		public WebControlCheckBoxList(Boolean bKeyComparerIgnoreCase)
		{
			if (bKeyComparerIgnoreCase)
				m_dictCheckBoxes = new Dictionary<String, CheckBox>(StringComparer.CurrentCultureIgnoreCase);
			else
				m_dictCheckBoxes = new Dictionary<String, CheckBox>();

			m_bMultiSelect	= true;
			m_AutoPostBack	= AutoPostBackMode.Off;
		}

		#region Additional functionality

        [Bindable(true)]
        [Category("Appearance")]
        [Localizable(false)]
        public String CssClassLabel
        {
            get
            {
                return m_strCssClassLabel;
            }
            set
            {
                m_strCssClassLabel = value;
            }
        }

        [Bindable(true)]
        [Category("Behaviour")]
        [Localizable(false)]
		public bool MultiSelect
		{
			get
			{
				return m_bMultiSelect;
			}
			set
			{
				m_bMultiSelect = value;
			}
		}

        [Bindable(true)]
        [Category("Behaviour")]
        [Localizable(false)]
		public AutoPostBackMode AutoPostBack
		{
			get
			{
				return m_AutoPostBack;
			}
			set
			{
				m_AutoPostBack = value;
			}
		}

        [Bindable(true)]
        [Category("Behaviour")]
        [Localizable(false)]
		public bool UseRadioButtons
		{
			get
			{
				return m_bUseRadioButtons;
			}
			set
			{
				m_bUseRadioButtons = value;
			}
		}

        [Bindable(true)]
        [Category("Behaviour")]
        [Localizable(false)]
		public bool ImageOnTheLeft
		{
			get
			{
				return m_bImageOnTheLeft;
			}
			set
			{
				m_bImageOnTheLeft = value;
			}
		}
		#endregion

		/// <summary>
		/// As a side effect, a box without an ID is given its Text as ID, the same rule AddCheckBox
		/// uses, so a box can be tested before it is added.
		/// </summary>
		public bool ContainsCheckbox(CheckBox cb)
		{
			if (cb.ID == null)
				cb.ID = cb.Text;

			return ContainsCheckbox(cb.ID);
		}

		public bool ContainsCheckbox(String strID)
		{
			return m_dictCheckBoxes.ContainsKey(strID);
		}

		public int CountOfCheckboxes
		{
			get
			{
				return m_dictCheckBoxes.Count;
			}
		}

		public void AddCheckBox(String strID, String strText, String strToolTip)
		{
			AddCheckBox(strID, strText, strToolTip, false, null);
		}

		public void AddCheckBox(String strID, String strText, String strToolTip, bool bChecked)
		{
			AddCheckBox(strID, strText, strToolTip, bChecked, null);
		}

		public void AddCheckBox(String strID, String strText, String strToolTip, bool bChecked, Image img)
		{
			CheckBox cb = new CheckBox();
			cb.ID = strID;
			cb.Text = strText;
			cb.ToolTip = strToolTip;
			cb.Checked = bChecked;

			AddCheckBox(cb, img);
		}

		public void AddCheckBox(CheckBox cb)
		{
			AddCheckBox(cb, null);
		}

		public void AddCheckBox(CheckBox cb, Image img)
		{
			// The text is captured here because it moves to the label and the box's own Text is
			// cleared at the end.
			String strText = cb.Text;

			if (cb.ID == null)
				cb.ID = cb.Text;

			// A line break comes before every box except the first one since the last
			// ClearCheckBoxes.
			if (m_dictCheckBoxes.Count > 0)
			{
                
				this.Controls.Add(new LiteralControl("<br />"));
			}

			m_listCheckBoxes.Add(cb);
			// Dictionary.Add throws ArgumentException when the key, under the chosen comparer, is
			// already present.
			m_dictCheckBoxes.Add(cb.ID, cb);

			if (img != null && m_bImageOnTheLeft)
				this.Controls.Add(img);

			this.Controls.Add(cb);
			// The ID is rewritten after the box is added, while the dictionary stays keyed by the
			// unprefixed ID: list "Colors" with box "Red" and separator "_" renders as
			// "Colors_Red".
			cb.ID = this.ID + this.ClientIDSeparator + cb.ID;

			// ImageOnTheLeft is read at add time, so it must be set before the boxes are added.
			if (img != null && !m_bImageOnTheLeft)
				this.Controls.Add(img);

			Label label = new Label();
			label.ToolTip = cb.ToolTip;
			// leading space is less ugly than html:
			label.Text = " " + strText;

            if (m_strCssClassLabel != null)
			{
				label.CssClass = m_strCssClassLabel;
			}

			m_listLabels.Add(label);
			this.Controls.Add(label);

			// Cleared so the box renders no caption of its own; the label shows the text instead.
			cb.Text = "";
		}

		/// <summary>
		/// Removes every child control, including breaks, images and labels, and empties the
		/// dictionary so the next box gets no leading break.
		/// </summary>
		public void ClearCheckBoxes()
		{
			this.Controls.Clear();
			m_dictCheckBoxes.Clear();
		}

		/// <summary>
		/// The indexer throws KeyNotFoundException for an unknown ID; ContainsCheckbox checks
		/// first.
		/// </summary>
		public CheckBox GetCheckBox(String strID)
		{
			return m_dictCheckBoxes[strID];
		}

		public CheckBox[] GetCheckBoxes()
		{
			CheckBox[] cb = new CheckBox[m_dictCheckBoxes.Count];
			m_dictCheckBoxes.Values.CopyTo(cb, 0);

			return cb;
		}

		public CheckBox[] GetCheckedCheckBoxes()
		{
			List<CheckBox> list = new List<CheckBox>();

			foreach (CheckBox cb in m_dictCheckBoxes.Values)
			{
				if (cb.Checked)
				{
					list.Add(cb);
				}
			}

			CheckBox[] cb2 = new CheckBox[list.Count];
			list.CopyTo(cb2, 0);

			return cb2;
		}

		public String[] GetCheckBoxIDs()
		{
			StringCollection coll = new StringCollection();

			foreach (String id in m_dictCheckBoxes.Keys)
			{
				coll.Add(id);
			}

			String[] idsOfChecked = new String[coll.Count];
			coll.CopyTo(idsOfChecked, 0);

			return idsOfChecked;
		}

		/// <summary>
		/// Returns the unprefixed dictionary keys of boxes whose Checked is true.
		/// </summary>
		public String[] GetCheckedCheckBoxIDs()
		{
			StringCollection coll = new StringCollection();

			foreach (String id in m_dictCheckBoxes.Keys)
			{
				CheckBox cb = m_dictCheckBoxes[id];

				if (cb.Checked)
				{
					coll.Add(id);
				}
			}

			String[] idsOfChecked = new String[coll.Count];
			coll.CopyTo(idsOfChecked, 0);

			return idsOfChecked;
		}

		protected override void OnPreRender(EventArgs e)
		{
            // Individual leaves each box's own AutoPostBack alone; otherwise Off forces false on
            // every box and ForAllCheckBoxes forces true.
            if (m_AutoPostBack != AutoPostBackMode.Individual)
            {
                foreach (CheckBox cb in m_dictCheckBoxes.Values)
                {
                    cb.AutoPostBack = (m_AutoPostBack == AutoPostBackMode.ForAllCheckBoxes);
                }
            }

            if (!m_bMultiSelect)
            {
                if (!this.Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), CLIENT_SCRIPT_ID_SINGLECHECK))
                {
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), CLIENT_SCRIPT_ID_SINGLECHECK, CLIENT_SCRIPT_BLOCK_SINGLECHECK, false);
                }

                foreach (CheckBox cb in m_dictCheckBoxes.Values)
                {
                    String strOnClick = cb.Attributes["onClick"];

                    if (strOnClick == null)
                    {
                        strOnClick = "";
                    }
                    // An existing onClick is kept and a missing semicolon is added: "track()"
                    // becomes "track();SingleCheck('Colors', 'Colors_Red');".
                    if (strOnClick.Length > 0 && !strOnClick.EndsWith(";"))
                    {
                        strOnClick += ";";
                    }

                    strOnClick += String.Format(CLIENT_SCRIPT_FUNCTION_CALL_SINGLECHECK_PATTERN, this.ClientID, cb.ClientID);

                    cb.Attributes.Add("onClick", strOnClick);
                }

                // Each box is replaced at its own index, so its order relative to images and
                // labels is kept. State and attributes, including the SingleCheck onClick, are
                // copied. GroupName is the list ID, so the browser also allows only one selection.
                // The dictionary still holds the original CheckBox objects.
                if (m_bUseRadioButtons)
                {
                    Control[] rgControls = new Control[this.Controls.Count];
                    this.Controls.CopyTo(rgControls, 0);

                    foreach (String strID in m_dictCheckBoxes.Keys)
                    {
                        CheckBox cb = m_dictCheckBoxes[strID];

                        int nCbIndexInControls = this.Controls.IndexOf(cb);

                        this.Controls.Remove(cb);

                        RadioButton rb = new RadioButton();

                        rb.ID = cb.ID;
                        rb.Text = cb.Text;
                        rb.ToolTip = cb.ToolTip;
                        rb.Checked = cb.Checked;
                        rb.Enabled = cb.Enabled;
                        rb.AutoPostBack = cb.AutoPostBack;
                        foreach (String strAttribute in cb.Attributes.Keys)
                        {
                            rb.Attributes.Add(strAttribute, cb.Attributes[strAttribute]);
                        }
                        rb.GroupName = this.ID;

                        this.Controls.AddAt(nCbIndexInControls, rb);
                    }
                }
            }
		}
	}
}
