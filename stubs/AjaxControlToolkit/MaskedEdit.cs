// Stand-in for the AjaxControlToolkit package (not served by NuGet): masked input as a plain
// text box with the mask as its hint, and a server-side validator that checks the value against
// the mask.
using System;
using System.Globalization;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public enum MaskedEditType
    {
        None,
        Date,
        Number,
        Time,
        DateTime
    }

    public class MaskedEditExtender : ExtenderControlBase
    {
        public string Mask { get; set; }

        public MaskedEditType MaskType { get; set; }

        public bool AcceptAMPM { get; set; }

        public bool MessageValidatorTip { get; set; }

        public bool ErrorTooltipEnabled { get; set; }

        protected override void Extend(WebControl target)
        {
            if (String.IsNullOrEmpty(Mask))
                return;
            target.Attributes["placeholder"] = Mask;
            target.Attributes["maxlength"] = Mask.Length.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A time is checked as hours:minutes[:seconds] (with AM/PM only if accepted), a date and
        /// a number by parsing; otherwise each '9' of the mask needs a digit.
        /// </summary>
        public bool IsValidValue(string strValue)
        {
            switch (MaskType)
            {
                case MaskedEditType.Time:
                    string[] astrFormats = AcceptAMPM ? new string[] { "h:mm:ss tt", "h:mm tt" } : new string[] { "H:mm:ss", "H:mm" };
                    DateTime dtTime;
                    return DateTime.TryParseExact(strValue, astrFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtTime);
                case MaskedEditType.Date:
                case MaskedEditType.DateTime:
                    DateTime dtDate;
                    return DateTime.TryParse(strValue, out dtDate);
                case MaskedEditType.Number:
                    decimal decNumber;
                    return Decimal.TryParse(strValue, out decNumber);
            }
            if (Mask == null || strValue.Length != Mask.Length)
                return false;
            for (int i = 0; i < Mask.Length; i++)
            {
                if (Mask[i] == '9' ? !Char.IsDigit(strValue[i]) : strValue[i] != Mask[i])
                    return false;
            }
            return true;
        }
    }

    public class MaskedEditValidator : BaseValidator
    {
        public string ControlExtender { get; set; }

        public bool IsValidEmpty { get; set; }

        protected override bool EvaluateIsValid()
        {
            string strValue = GetControlValidationValue(ControlToValidate);
            if (String.IsNullOrEmpty(strValue))
                return IsValidEmpty;
            MaskedEditExtender extender = NamingContainer.FindControl(ControlExtender) as MaskedEditExtender;
            return extender == null || extender.IsValidValue(strValue);
        }
    }
}
