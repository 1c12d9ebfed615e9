/*
 * Pairs a numeric text box with an AJAX slider bound to it, and keeps the chosen number in view
 * state as a string exposed through Value. The text boxes, slider extender and digit filter are
 * each created once, on first access, and then reused. CreateChildControls re-adds them with the
 * current Value and Enabled, and changing either of those after the children exist rebuilds them.
 * On a postback, the registration in OnPreRender makes the page call LoadPostData, which reads the
 * value box's posted field; on a change, the page then raises ValueChanged through
 * RaisePostDataChangedEvent.
 */
using System;
using Evtaria.Database;
using System.Web.UI.WebControls;
using System.Web.UI;
using AjaxControlToolkit;

namespace Evtaria.Web.UI.Controls
{
	/// <summary>
	/// Page validators read Value, so a validator pointed at this control checks the stored string
	/// and not a child box.
	/// </summary>
	[ValidationProperty("Value")]
	public class SliderControl : WebControl, IPostBackDataHandler
	{
		TextBox m_txtValue;
		const string CONTROL_VALUE = "_value";

		AjaxControlToolkit.SliderExtender m_sliderExtender;
		AjaxControlToolkit.FilteredTextBoxExtender m_numberFilter;
		TextBox m_txtSlider;
		const string SLIDER_VALUE = "_slider";
		public event EventHandler ValueChanged;

		public string CssClassSliderLeftSpace { get; set; }
		public string CssClassSliderRightSpace { get; set; }
		public string CssClassSliderRail { get; set; }
		public string CssClassSliderHandle { get; set; }
		public string CssClassTextBox { get; set; }

		private TextBox ValueTextBox
		{
			get
			{
				if (m_txtValue == null)
				{
					// AutoPostBack posts the form when the box changes. With view state off, its
					// text comes only from Value each time the children are built.
					m_txtValue = new TextBox
					{
						ID = GetId(CONTROL_VALUE),
						CssClass = CssClassTextBox,
						AutoPostBack = true,
						EnableViewState = false,
						Text = Value
					};
				}
				return m_txtValue;
			}
		}

		public string Value
		{
			get
			{
				return this.ViewState["TextBoxValue"] as string;
			}
			set
			{
				String strOldValue = this.ViewState["TextBoxValue"] as string;
				this.ViewState["TextBoxValue"] = value;

				// Rebuilds only when the value really changed and the children already exist, so
				// the boxes show the new text. Before the children exist, CreateChildControls
				// picks the value up.
				if ((strOldValue != value) && this.ChildControlsCreated)
				{
					CreateChildControls();
				}
			}
		}
		private AjaxControlToolkit.SliderExtender SliderExtender
		{
			get
			{
				// Built once, so Minimum, Maximum, Steps, SliderLength, Enabled and the CSS
				// classes are read at first access, and later changes don't reach the cached
				// extender. Unset values fall back to 0, 1, 2 steps and a length of 325.
				if (m_sliderExtender == null)
				{
					m_sliderExtender = new AjaxControlToolkit.SliderExtender
					{
						ID = GetId("SliderExtender"),
						Enabled = Enabled,
						EnableViewState = false,
					};
					m_sliderExtender.Minimum = Minimum.HasValue ? Minimum.Value : 0d;
					m_sliderExtender.Maximum = Maximum.HasValue ? Maximum.Value : 1d;
					m_sliderExtender.Steps = Steps.HasValue ? Steps.Value : 2;
					m_sliderExtender.Length = SliderLength.HasValue ? SliderLength.Value : 325;
					
					m_sliderExtender.TargetControlID = SliderTextBox.ID;
					// The slider sits on the slider box and writes its position into the value
					// box, which is the box LoadPostData reads.
					m_sliderExtender.BoundControlID = ValueTextBox.ID;
					m_sliderExtender.BehaviorID = this.ID + "_Slider_Behavior";
					if (!string.IsNullOrEmpty(CssClassSliderRail))
					{
						m_sliderExtender.RailCssClass = CssClassSliderRail;
					}

					if (!string.IsNullOrEmpty(CssClassSliderHandle))
					{
						m_sliderExtender.HandleCssClass = CssClassSliderHandle;
					}
				}
				return m_sliderExtender;
			}
		}
		private AjaxControlToolkit.FilteredTextBoxExtender NumberFilter
		{
			get
			{
				if (m_numberFilter == null)
				{
					m_numberFilter = new AjaxControlToolkit.FilteredTextBoxExtender();
					m_numberFilter.BehaviorID = this.ID + "Filter_Behavior";
					// On the client, limits typing in the value box to digits.
					m_numberFilter.FilterType = FilterTypes.Numbers;
					m_numberFilter.TargetControlID = ValueTextBox.ID;
				}
				return m_numberFilter;
			}
		}
		private TextBox SliderTextBox
		{
			get
			{
				if (m_txtSlider == null)
				{
					m_txtSlider = new TextBox
					{
						ID = GetId(SLIDER_VALUE),
						EnableViewState = false,
						Text = Value
					};
				}
				return m_txtSlider;
			}
		}

		public string SliderValue
		{
			get
			{
				return this.ViewState["SliderValue"] as string;
			}
			set
			{
				this.ViewState["SliderValue"] = value;
			}
		}
		public override bool Enabled
		{
			set
			{
				bool blnOldValue = base.Enabled;
				base.Enabled = value;

				// Same rebuild rule as Value, so the boxes' enabled state and the slider's
				// visibility follow the new setting.
				if ((blnOldValue != value) && this.ChildControlsCreated)
				{
					CreateChildControls();
				}
			}
			get
			{
				return base.Enabled;
			}
		}
		public double? Minimum { get; set; }
		public double? Maximum { get; set; }
		public int? Steps { get; set; }
		public int? SliderLength { get; set; }

		public SliderControl()
			: base("div")
		{
		}

		protected override void CreateChildControls()
		{
			// Clearing first lets this run again without adding the cached children twice.
			this.Controls.Clear();

			ValueTextBox.Text = Value;
			ValueTextBox.Enabled = Enabled;


			this.Controls.Add(ValueTextBox);

			WebControl divSlider = new WebControl(HtmlTextWriterTag.Div);
			divSlider.ID = GetId("m_sliderDiv");
			// When disabled, the whole slider is hidden and only the disabled value box shows.
			if (!Enabled)
			{
				divSlider.Visible = false;
			}

			WebControl divSpacebefore = new WebControl(HtmlTextWriterTag.Div);
			divSpacebefore.CssClass = CssClassSliderLeftSpace;
			divSlider.Controls.Add(divSpacebefore);

			SliderTextBox.Text = Value;
			SliderTextBox.Enabled = Enabled;
			divSlider.Controls.Add(SliderTextBox);

			WebControl divSpaceAfter = new WebControl(HtmlTextWriterTag.Div);
			divSpaceAfter.CssClass = CssClassSliderRightSpace;
			divSlider.Controls.Add(divSpaceAfter);

			divSlider.Controls.Add(SliderExtender);
			divSlider.Controls.Add(NumberFilter);

			this.Controls.Add(divSlider);

			// Children are rebuilt from Value each time, so their saved view state is dropped.
			this.ClearChildViewState();

			base.CreateChildControls();
			this.ChildControlsCreated = true;
		}

		private string GetId(string strControlId)
		{
			// This control is not a naming container, so its children share its container's
			// namespace. Prefixing with the ID keeps two sliders apart: an ID of "Price" gives
			// "Price_value" and "Price_slider".
			return this.ID + strControlId;
		}

		/// <summary>
		/// This must match the name the value text box posts under, "container$" + ID + suffix,
		/// or ID + suffix when placed directly on the page; LoadPostData reads the posted value by this key.
		/// </summary>
		private string GetUniqueId(string strControlId)
		{
			// Example: a container UniqueID of "ctl00$Main" and an ID of "Price" give
			// "ctl00$Main$Price_value".
			return (this.NamingContainer is Page ? "" : this.NamingContainer.UniqueID + "$") + this.ID + strControlId;
		}

		protected override void OnPreRender(EventArgs e)
		{
			if (Page != null)
			{
				// The control renders no field under its own UniqueID, so without this
				// registration the page would not call LoadPostData.
				Page.RegisterRequiresPostBack(this);
			}
			base.OnPreRender(e);
		}
		#region IPostBackDataHandler Members

		public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			bool blnChanged = false;

			// postDataKey is not used; the value box's own name is looked up instead. A missing
			// field reads as null, which counts as a change if Value was set. A disabled control
			// keeps its value.
			string strPrevValuePreValue = Value;
			string strNewValue = postCollection[GetUniqueId(CONTROL_VALUE)];
			if (Enabled && strPrevValuePreValue != strNewValue)
			{
				Value = strNewValue;
				blnChanged = true;
			}

			// Returning true makes the page call RaisePostDataChangedEvent later in the lifecycle.
			return blnChanged;
		}

		public void RaisePostDataChangedEvent()
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
