/// <summary>
/// Kinds of message box a caller can ask for: NONE, YESNO or WAIT.
/// </summary>
public enum MessageBoxType
{
    NONE,
    YESNO,
    WAIT
}
