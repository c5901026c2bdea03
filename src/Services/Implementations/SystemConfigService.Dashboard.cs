using System.Text.RegularExpressions;

namespace GalvoTor.App.Services.Implementations;

public sealed partial class SystemConfigService
{
    public async Task<bool?> GetMemoryCompressionAsync()
    {
        var lines = new List<string>();
        await _proc.RunAsync("powershell.exe", "-NoProfile -NonInteractive -Command \"Get-MMAgent | Format-List MemoryCompression\"",
            CancellationToken.None, l => { lock (lines) lines.Add(l); }).ConfigureAwait(false);
        return ParseMemoryCompression(lines);
    }

    /// <summary>"MemoryCompression : True" in Get-MMAgent's list output; null when absent.</summary>
    public static bool? ParseMemoryCompression(IEnumerable<string> lines)
    {
        foreach (var line in lines)
        {
            var m = Regex.Match(line, @"^\s*MemoryCompression\s*:\s*(True|False)", RegexOptions.IgnoreCase);
            if (m.Success) return m.Groups[1].Value.Equals("True", StringComparison.OrdinalIgnoreCase);
        }
        return null;
    }
}
