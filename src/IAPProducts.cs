/// <summary>
/// Holds four product identifier strings as compile-time constants, so code referring to these
/// products shares one spelling.
/// </summary>
public static class IAPProducts
{
	public const string Pay1 = "com.jalvaza.cameraprankcollection.pay1";
	public const string Pay3 = "com.jalvaza.cameraprankcollection.pay3";
	public const string Pay5 = "com.jalvaza.cameraprankcollection.pay5";
	public const string Pay9 = "com.jalvaza.cameraprankcollection.pay9";

}
