/// <summary>
/// Page method outcome: OK 0, Warning 1, Error 2, in rising severity.
/// </summary>
public enum PageMethodStatusTypes
{
    OK = 0,
    Warning = 1,
    Error = 2,
}
