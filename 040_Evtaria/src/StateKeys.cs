/// <summary>
/// Holds a state key constant for the last exception.
/// </summary>
public class StateKeys
{
    public const string LAST_EXCEPTION = "LAST_EXCEPTION";

    public StateKeys()
    {
    }  
}
