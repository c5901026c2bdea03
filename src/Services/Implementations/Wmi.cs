using System.Management;
using System.Text.RegularExpressions;

namespace GalvoTor.App.Services.Implementations;

/// <summary>Small WMI reading helpers for the dashboard services.</summary>
internal static class Wmi
{
    public static List<ManagementBaseObject> Query(string wql, string scope = @"root\cimv2")
    {
        using var searcher = new ManagementObjectSearcher(scope, wql);
        return searcher.Get().Cast<ManagementBaseObject>().ToList();
    }

    /// <summary>Property as trimmed text; "" when the object or property is missing or absent from this Windows version.</summary>
    public static string Str(this ManagementBaseObject o, string name)
    {
        try { return o?[name]?.ToString()?.Trim() ?? ""; }
        catch (ManagementException) { return ""; }
    }

    public static long Long(this ManagementBaseObject o, string name)
    {
        try { return o[name] is { } v ? Convert.ToInt64(v) : 0; }
        catch (Exception e) when (e is ManagementException or FormatException or InvalidCastException or OverflowException) { return 0; }
    }

    /// <summary>BIOS placeholders ("To be filled by O.E.M.", "Default string", "Unknown", "0000") become "".</summary>
    public static string CleanSmbios(string value) =>
        Regex.IsMatch(value ?? "", @"^\s*(to be filled.*|default string|unknown|undefined|not (specified|available)|system serial number|none|0+|manufacturer\d*|partnum\d*|sernum\d*)?\s*$", RegexOptions.IgnoreCase)
            ? "" : value.Trim();
}
