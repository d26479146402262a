/// <summary>
/// Two shared static string-to-int dictionaries; neither is initialized here.
/// </summary>
internal class HelperRule
{
    internal static System.Collections.Generic.Dictionary<string, int> IpRules;
    internal static System.Collections.Generic.Dictionary<string, int> HostRules;
}
