// Stand-in for the AjaxControlToolkit package (not served by NuGet): the extenders the web
// controls use, as plain HTML attributes on the extended control.
using System;
using System.Globalization;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public enum PopupControlPopupPosition
    {
        Center,
        Top,
        Left,
        Bottom,
        Right
    }

    /// <summary>
    /// Keeps the popup hidden and lets a click on the target show or hide it.
    /// </summary>
    public class PopupControlExtender : ExtenderControlBase
    {
        public string PopupControlID { get; set; }

        public PopupControlPopupPosition Position { get; set; }

        /// <summary>
        /// Pixels the popup is moved down (negative: up) from where it opens.
        /// </summary>
        public int OffsetY { get; set; }

        public void Cancel()
        {
            WebControl popup = FindWebControl(PopupControlID);
            if (popup != null)
                popup.Style["display"] = "none";
        }

        protected override void Extend(WebControl target)
        {
            WebControl popup = FindWebControl(PopupControlID);
            if (popup == null)
                return;
            popup.Style["display"] = "none";
            if (OffsetY != 0)
                popup.Style["margin-top"] = OffsetY + "px";
            target.Attributes["onclick"] = String.Format("var p = document.getElementById('{0}'); p.style.display = (p.style.display == 'none') ? '' : 'none';", popup.ClientID);
        }
    }

    /// <summary>
    /// Keeps the popup hidden until Show is called, and hides it again on Hide.
    /// </summary>
    public class ModalPopupExtender : ExtenderControlBase
    {
        public string PopupControlID { get; set; }

        public void Show()
        {
            ViewState["Shown"] = true;
        }

        public void Hide()
        {
            ViewState["Shown"] = false;
        }

        protected override void Extend(WebControl target)
        {
            WebControl popup = FindWebControl(PopupControlID);
            if (popup != null)
                popup.Style["display"] = true.Equals(ViewState["Shown"]) ? "" : "none";
        }
    }

    /// <summary>
    /// Offers no completion list (that needs the client script): the text box is left as it is.
    /// </summary>
    public class AutoCompleteExtender : ExtenderControlBase
    {
        public string OnClientItemSelected { get; set; }

        protected override void Extend(WebControl target)
        {
        }
    }

    /// <summary>
    /// Hides the target panel while it is collapsed.
    /// </summary>
    public class CollapsiblePanelExtender : ExtenderControlBase
    {
        public bool Collapsed
        {
            get { return true.Equals(ViewState["Collapsed"]); }
            set { ViewState["Collapsed"] = value; }
        }

        protected override void Extend(WebControl target)
        {
            target.Style["display"] = Collapsed ? "none" : "";
        }
    }

    public class ConfirmButtonExtender : ExtenderControlBase
    {
        protected override void Extend(WebControl target)
        {
        }
    }

    /// <summary>
    /// Shows the watermark text in the empty text box.
    /// </summary>
    public class TextBoxWatermarkExtender : ExtenderControlBase
    {
        public string WatermarkText { get; set; }

        public string WatermarkCssClass { get; set; }

        protected override void Extend(WebControl target)
        {
            if (!String.IsNullOrEmpty(WatermarkText))
                target.Attributes["placeholder"] = WatermarkText;
        }
    }

    [Flags]
    public enum FilterTypes
    {
        Custom = 1,
        Numbers = 2,
        UppercaseLetters = 4,
        LowercaseLetters = 8
    }

    /// <summary>
    /// Lets the browser accept only the chosen kinds of characters.
    /// </summary>
    public class FilteredTextBoxExtender : ExtenderControlBase
    {
        public FilterTypes FilterType { get; set; }

        protected override void Extend(WebControl target)
        {
            string strChars = "";
            if ((FilterType & FilterTypes.Numbers) != 0)
                strChars += "0-9";
            if ((FilterType & FilterTypes.UppercaseLetters) != 0)
                strChars += "A-Z";
            if ((FilterType & FilterTypes.LowercaseLetters) != 0)
                strChars += "a-z";
            if (strChars.Length > 0)
                target.Attributes["pattern"] = "[" + strChars + "]*";
        }
    }

    /// <summary>
    /// Turns the target text box into a range input and copies its position to the bound control.
    /// </summary>
    public class SliderExtender : ExtenderControlBase
    {
        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public int Steps { get; set; }

        public int Length { get; set; }

        public string BoundControlID { get; set; }

        public string RailCssClass { get; set; }

        public string HandleCssClass { get; set; }

        protected override void Extend(WebControl target)
        {
            target.Attributes["type"] = "range";
            target.Attributes["min"] = Minimum.ToString(CultureInfo.InvariantCulture);
            target.Attributes["max"] = Maximum.ToString(CultureInfo.InvariantCulture);
            if (Steps > 1)
                target.Attributes["step"] = ((Maximum - Minimum) / (Steps - 1)).ToString(CultureInfo.InvariantCulture);
            if (Length > 0)
                target.Style["width"] = Length + "px";
            if (!String.IsNullOrEmpty(RailCssClass))
                target.CssClass = RailCssClass;
            WebControl bound = FindWebControl(BoundControlID);
            if (bound != null)
                target.Attributes["oninput"] = String.Format("document.getElementById('{0}').value = this.value;", bound.ClientID);
        }
    }
}
