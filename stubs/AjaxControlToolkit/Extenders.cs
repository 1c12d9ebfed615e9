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
            target.Attributes["onclick"] = String.Format("var p = document.getElementById('{0}'); p.style.display = (p.style.display == 'none') ? '' : 'none';", popup.ClientID);
        }
    }

    public class ModalPopupExtender : ExtenderControlBase
    {
        protected override void Extend(WebControl target)
        {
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
