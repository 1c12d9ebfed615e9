//PRQA S 1063 EOF
using System;
using System.Text.RegularExpressions;

namespace Evtaria.Modules.EmailModule.Clients
{
    //PRQA S 1062 23
    public class MailInfo
    {
        public int Index { get; set; }
        public string UID { get; set; }
        public DateTime Date { get; set; }
        public DateTime? MailDate { get; private set; }
        public MailInfo()
        {
            this.Date = DateTime.Now.Date;
            this.MailDate = null;
        }
        public bool SetDate(string strDate)
        {
            if (!String.IsNullOrEmpty(strDate))
            {
                // Keeps only the leading "weekday, day month year h:m:s offset" part of a mail
                // header date and drops anything after it, such as a zone name in parentheses,
                // which DateTime.TryParse would reject; when there is no match, the raw string is
                // parsed as it is.
                Regex r = new Regex("^(\\w+, \\d+ \\w+ \\d+ \\d+:\\d+:\\d+ [\\-\\+\\d]*)", RegexOptions.IgnoreCase);
                Match m = r.Match(strDate);
                if (m.Success)
                {
                    strDate = m.Groups[1].Value;
                }
                DateTime dtDate;
                // TryParse uses the current culture, and an offset in the text makes it convert
                // the result to local time.
                bool bConvResult = DateTime.TryParse(strDate, out dtDate);
                if (bConvResult)
                {
                    this.MailDate = dtDate;
                    this.Date = dtDate;
                    return true;
                }
            }
            // On null, empty or unparsable input, Date and MailDate both keep their previous
            // values.
            return false;
        }
    }
}
