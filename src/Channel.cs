/// <summary>
/// Topics of DebugEx messages.
/// </summary>
public enum Channel
{
	InternetChecker
}
