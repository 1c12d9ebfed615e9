/*
 * Extends the address header with the Contact-specific expires and isfocus parameters. They are
 * read after the base has read the address and tag, and written after the base has set the
 * address.
 */
namespace Evtaria.Messaging.SIP.Messages
{
    public class Contact : AddressField
    {
        public int Expires { get; set; }

        public bool IsFocus { get; set; }

        public Contact()
            : base("Contact")
        {
            // -1 means "no expires", and UpdateHeaderField uses it to skip writing the parameter.
            Expires = -1;
            IsFocus = false;
        }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            base.ParseInternal(headerField);

            try
            {
                // A missing or non-numeric expires makes int.Parse throw, and the empty catch
                // leaves Expires at its current value.
                Expires = int.Parse(headerField.GetParameterValue("expires", true));
            }
            catch { }

            IsFocus = headerField.HasParameter("isfocus");
        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            base.UpdateHeaderField(headerField);

            if (Expires >= 0)
            {
                headerField.SetParameter("expires", Expires.ToString());
            }

            // Passing the flag adds a bare "isfocus" when true and removes any existing one when
            // false.
            headerField.SetParameter("isfocus", IsFocus);
        }
    }
}
