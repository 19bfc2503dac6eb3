/// <summary>
/// The three results a message box can report: YES, NO or CLOSE.
/// </summary>
public enum MessageBoxResult
{
    YES,
    NO,
    CLOSE
}
