/*
 * Country code and digit count per culture; only ru-RU ("7", 10) is listed, and any other key
 * throws KeyNotFoundException. Stripping the code turns "79990000004" into "9990000004", and
 * "9990000004" comes back unchanged.
 */
namespace Plugin.SailPlay.App.Helpers;

internal static class PhoneHelper
{
    private static readonly Dictionary<string, (string Code, int Length)> Phones = new() { ["ru-RU"] = ("7", 10) };

    public static string GetCodeCountry(string cultureKey) => Phones[cultureKey].Code;

    public static int GetMaxLength(string cultureKey) => Phones[cultureKey].Length;

    public static string GetPhoneWithoutCountryCode(string phone, string cultureKey) =>
        phone.StartsWith(GetCodeCountry(cultureKey)) ? phone.Substring(GetCodeCountry(cultureKey).Length) : phone;
}
