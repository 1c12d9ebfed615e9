/*
 * Selectable image button whose state sits in a hidden input: "1" means selected, anything else
 * means not selected. Clicking the image runs the client function ButtonSelect with the hidden
 * input's client ID, this control's client ID and the three selection CSS classes, then returns
 * false so the click causes no postback. Before rendering, the embedded script is registered
 * through the ScriptManager when the page has one, or through the page's ClientScript otherwise.
 * The control's own CssClass is then picked from the selection state. The CSS and image settings
 * are plain fields rather than view state, so they must be assigned on every request before
 * CreateChildControls copies them into the children.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Evtaria.Web.UI.Controls.ButtonSelection
{
	[ToolboxData("<{0}:ButtonSelectionControl runat=server></{0}:ButtonSelectionControl>")]
	public class ButtonSelectionControl : Evtaria.Web.UI.Controls.ExtendedComposite.ExtendedCompositeControl
	{
		// Members
		private ImageButton m_imageButton = null;
		/// <summary>
		/// Carries the selection between client and server; its value comes back with the posted
		/// form, so a client-side toggle is visible to IsSelected on postback.
		/// </summary>
		private System.Web.UI.HtmlControls.HtmlInputHidden m_hiddenInput = null;

		private const string VS_VALUE = "VS_VALUE";
		private const string VS_LAST_VALUE = "VS_LAST_VALUE";

		/// <summary>
		/// Pending "1" or "0" from IsSelected being set before the hidden input exists; null means
		/// nothing is pending.
		/// </summary>
		private string m_strSelectedValue = null;

		// Properties

		[Bindable(true)]
		[Category("Behavior")]
		[Localizable(false)]
		public string Value
		{
			get {
				return ViewState[VS_VALUE] as string;
			}
			set {
				ViewState[VS_VALUE] = value;
			}
		}

		/// <summary>
		/// Reads as false when never set; the cast expects only bool values under this key.
		/// </summary>
		public bool LastIsSelected
		{
			get {
				if (ViewState[VS_LAST_VALUE] == null) {
					return false;
				}

				return (bool)ViewState[VS_LAST_VALUE];
			}
			set { ViewState[VS_LAST_VALUE] = value; }
		}

		/// <summary>
		/// Used both in the client click script built in CreateChildControls and in OnPreRender, so
		/// a change made after the children exist only affects the server-side class.
		/// </summary>
		[Bindable(true)]
		[Category("Appearance")]
		[Localizable(false)]
		public string DeselectedCssClass
		{
			get {
				return m_strCssClassDeselected;

			}
			set {
				m_strCssClassDeselected = value;
			}
		}

		[Bindable(true)]
		[Category("Appearance")]
		[Localizable(false)]
		public string SelectedCssClass
		{
			get {
				return m_strCssClassSelected;

			}
			set {
				m_strCssClassSelected = value;
			}
		}

		[Bindable(true)]
		[Category("Appearance")]
		[Localizable(false)]
		public string AlternateSelectedCssClass
		{
			get {
				return m_strCssClassAlternateSelected;

			}
			set {
				m_strCssClassAlternateSelected = value;
			}
		}

		/// <summary>
		/// Copied to the image button in CreateChildControls; setting it after the children are
		/// created does not reach the button.
		/// </summary>
		[Bindable(true)]
		[Category("Appearance")]
		[Localizable(false)]
		public string ImageCssClass
		{
			get {
				return m_strImageCssClass;
			}
			set {
				m_strImageCssClass = value;
			}
		}

		[Bindable(true)]
		[Category("Appearance")]
		[Localizable(false)]
		public string ImageUrl
		{
			get {
				return m_strImageUrl;
			}
			set {
				m_strImageUrl = value;
			}
		}

		[Bindable(true)]
		[Category("Appearance")]
		[Localizable(true)]
		public string ImageToolTip
		{
			get {
				return m_strImageToolTip;
			}
			set {
				m_strImageToolTip = value;
			}
		}

		/// <summary>
		/// Reads only the hidden input, so before CreateChildControls it returns false even when a
		/// pending selection was stored.
		/// </summary>
		public bool IsSelected
		{
			get {
				if (m_hiddenInput != null && m_hiddenInput.Value.Equals("1")) {
					return true;
				}
				return false;
			}
			set {
				string strValue = (value ? "1" : "0");

				if (m_hiddenInput != null) {
					m_hiddenInput.Value = strValue;
				}
				else {
					// if not yet added to control tree, just remember the selected value
					// and apply it later in this.CreateChildControls()
					m_strSelectedValue = strValue;
				}
			}
		}


		/// <summary>
		/// Runs the ScriptManager path when one is present so the script is also delivered on
		/// partial-page updates.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			if (ScriptManager.GetCurrent(this.Page) != null) {
				ScriptManager.RegisterClientScriptResource(Page, GetType(), WebResources.RESOURCE_ButtonSelection_js);
			}
			else {
				Page.ClientScript.RegisterClientScriptResource(GetType(), WebResources.RESOURCE_ButtonSelection_js);
			}
			// Class choice, e.g. selected with the row two levels up carrying alt="1" gives
			// AlternateSelectedCssClass; selected elsewhere gives SelectedCssClass; unselected
			// gives DeselectedCssClass.
			if (IsSelected) {
				if (this.Parent != null &&
					this.Parent.Parent != null &&
					this.Parent.Parent is HtmlTableRow) {
					string strAlternate = (this.Parent.Parent as HtmlTableRow).Attributes["alt"];

					// Only the exact string "1" picks the alternate class; a missing or different
					// attribute falls back to the normal selected class.
					if (!string.IsNullOrEmpty(strAlternate) && strAlternate.Equals("1")) {
						this.CssClass = m_strCssClassAlternateSelected;
					}
					else {
						this.CssClass = m_strCssClassSelected;
					}
				}
				else {
					this.CssClass = m_strCssClassSelected;
				}
			}
			else {
				this.CssClass = m_strCssClassDeselected;
			}

			base.OnPreRender(e);
		}

		protected override void CreateChildControls()
		{
			// Clearing first keeps repeated calls from adding a second hidden input and button.
			this.Controls.Clear();
			// create the hidden input field for the selection value
			HtmlInputHidden inputHidden = new HtmlInputHidden();
			inputHidden.ID = "hidSelect";
			this.Controls.Add(inputHidden);
			m_hiddenInput = inputHidden;
			// initialize the hidden input field with the correct value
			if (m_strSelectedValue != null) {
				m_hiddenInput.Value = m_strSelectedValue;
			}
			// create the image button
			m_imageButton = new ImageButton();
			m_imageButton.ID = "imgSelect";
			m_imageButton.ImageUrl = m_strImageUrl;
			m_imageButton.ToolTip = m_strImageToolTip;
			m_imageButton.CssClass = m_strImageCssClass;
			this.Controls.Add(m_imageButton);

			// The trailing "return false" cancels the button's submit, so toggling stays on the
			// client until some other postback sends the hidden value.
			m_imageButton.OnClientClick = string.Format("ButtonSelect('{0}', '{1}', '{2}', '{3}', '{4}'); return false;",
				inputHidden.ClientID, this.ClientID, m_strCssClassSelected, m_strCssClassDeselected, m_strCssClassAlternateSelected);

			this.OnChildControlsCreated(this, new EventArgs());
			// Drops any saved view state for the freshly created children.
			this.ClearChildViewState();
			base.CreateChildControls();
		}

		// Members
		private string m_strCssClassDeselected = "";
		private string m_strCssClassSelected = "";
		private string m_strCssClassAlternateSelected = "";
		private string m_strImageCssClass = "";
		private string m_strImageUrl = "";
		private string m_strImageToolTip = "";
	}
}
