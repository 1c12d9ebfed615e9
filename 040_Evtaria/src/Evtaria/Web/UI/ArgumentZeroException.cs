namespace Evtaria.Web.UI
{
    /// <summary>
    /// Exception when a value that must not be zero is set to zero.
    /// </summary>
    public class ArgumentZeroException : System.ArgumentException
    {
        public ArgumentZeroException()
            : base("The value must not be zero.")
        { }
    }
}
