using System.Text;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

internal static class ProcessRunnerExtensions
{
    /// <summary>Runs a tool and returns every output line (the exit code is not needed by the callers).</summary>
    public static async Task<List<string>> LinesAsync(this IProcessRunner proc, string file, string args, CancellationToken ct = default)
    {
        var lines = new List<string>();
        await proc.RunAsync(file, args, ct, l => { lock (lines) lines.Add(l); }).ConfigureAwait(false);
        return lines;
    }

    /// <summary>powershell.exe arguments that run the script as given (encoded, so no quoting).</summary>
    public static string PowerShellArgs(string script) =>
        "-NoProfile -NonInteractive -ExecutionPolicy Bypass -EncodedCommand " + Convert.ToBase64String(Encoding.Unicode.GetBytes(script));
}
