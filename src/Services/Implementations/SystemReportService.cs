/*
 * Writes the given label/value rows as an aligned UTF-8 text report on the user's desktop and
 * returns the file path. The file name holds the machine name and the time to the minute, so a
 * second export within the same minute writes to the same file.
 */
using System.Text;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

public sealed class SystemReportService : ISystemReportService
{
    public async Task<string> ExportAsync(IReadOnlyList<SpecItem> lines)
    {
        var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        var path = Path.Combine(desktop, $"GalvoTor-BaoCao-{Environment.MachineName}-{DateTime.Now:yyyyMMdd-HHmm}.txt");
        var sb = new StringBuilder()
            .AppendLine($"BÁO CÁO CẤU HÌNH MÁY — {Environment.MachineName} — {DateTime.Now:dd/MM/yyyy HH:mm}")
            .AppendLine(new string('=', 60));
        // Labels are padded to the longest label, capped at 28 characters, and longer labels are
        // not cut. Continuation lines of multi-line values are indented width+3 so they line up
        // under the value after " : ".
        var width = lines.Count > 0 ? Math.Min(28, lines.Max(l => l.Label.Length)) : 0;
        foreach (var l in lines)
            sb.AppendLine($"{l.Label.PadRight(width)} : {l.Value?.Replace("\n", "\n" + new string(' ', width + 3))}");
        // BOM so Notepad on older Windows reads the Vietnamese text as UTF-8.
        await File.WriteAllTextAsync(path, sb.ToString(), new UTF8Encoding(true)).ConfigureAwait(false);
        return path;
    }
}
