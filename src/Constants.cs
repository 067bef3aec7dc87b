/// <summary>
/// Prefixes for analytics event names; both fields hold the same text.
/// </summary>
public class Constants
{
	public static string EventStringIAPStore = "IAPScreen:";
	public static string EventStringStore = "IAPScreen:";
}
