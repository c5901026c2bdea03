/*
 * Reads BitLocker status by running manage-bde -status and parsing its text. It also turns
 * BitLocker on or off for a mount point, and lists EFS-encrypted files in the user's main folders.
 * Parsing walks the lines in order: a header line starts a new volume, and the indented key/value
 * lines after it fill that volume in. The enable and disable calls stream manage-bde output to the
 * log and report the exit code instead of throwing.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using GalvoTor.Core.Models;

namespace GalvoTor.App.Services.Implementations;

public sealed partial class SystemConfigService
{
    public async Task<List<BitLockerVolume>> GetBitLockerVolumesAsync()
    {
        var lines = new List<string>();
        // Output lines are collected as they arrive. A non-zero exit uses the last non-blank line
        // as the exception message, or the exit code if there is none.
        var code = await _proc.RunAsync("manage-bde", "-status", CancellationToken.None, lines.Add).ConfigureAwait(false);
        if (code != 0)
        {
            var last = lines.LastOrDefault(l => !string.IsNullOrWhiteSpace(l))?.Trim();
            throw new InvalidOperationException(last ?? $"manage-bde -status trả về mã {code}");
        }

        return ParseManageBdeStatus(lines);
    }

    /// <summary>
    /// Reads `manage-bde -status` output. The text is localized, so volumes are found by line shape
    /// (an unindented "… C: [label]" header) and the percentage by its "12.5%" value; the other
    /// fields by their English keys.
    /// </summary>
    public static List<BitLockerVolume> ParseManageBdeStatus(IEnumerable<string> lines)
    {
        var volumes = new List<BitLockerVolume>();
        BitLockerVolume current = null;
        foreach (var raw in lines)
        {
            // Only the end is trimmed, so leading indentation survives for the key/value test
            // below.
            var line = raw.TrimEnd();
            // A header is an unindented line ending in a token and a bracketed label. "Volume C:
            // [OS]" gives MountPoint "C:" and Label "OS", and each header starts a new volume.
            var header = VolumeHeader().Match(line);
            if (header.Success)
            {
                current = new BitLockerVolume { MountPoint = header.Groups[1].Value, Label = header.Groups[2].Value.Trim() };
                volumes.Add(current);
                continue;
            }

            var colon = line.IndexOf(':');
            // Skips lines before the first header, lines without a colon, and unindented lines.
            // The colon test comes first, so an empty line never reaches line[0].
            if (current == null || colon < 0 || !char.IsWhiteSpace(line[0]))
                continue;
            // Key and value are split at the first colon only, so values may contain more colons.
            var key = line[..colon].Trim();
            var value = line[(colon + 1)..].Trim();
            // Any value that is just a percentage sets EncryptionPercent, whatever its key.
            // "45,5%" becomes 45.5 once the comma is turned into a dot.
            var percent = PercentValue().Match(value);
            if (percent.Success)
                current.EncryptionPercent = double.Parse(percent.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
            else if (key.Equals("Size", StringComparison.OrdinalIgnoreCase))
                current.Size = value;
            else if (key.Equals("Conversion Status", StringComparison.OrdinalIgnoreCase))
                current.ConversionStatus = value;
            else if (key.Equals("Protection Status", StringComparison.OrdinalIgnoreCase))
                current.ProtectionStatus = value;
        }

        return volumes;
    }

    /// <summary>
    /// Runs on the thread pool. A folder whose walk throws is logged and skipped while the other
    /// folders go on.
    /// </summary>
    public Task<List<string>> ScanEfsFilesAsync(Action<string> log) => Task.Run(() =>
    {
        var profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        var folders = new[]
        {
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            Path.Combine(profile, "Downloads"),
            Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
            Environment.GetFolderPath(Environment.SpecialFolder.MyVideos),
            Environment.GetFolderPath(Environment.SpecialFolder.MyMusic),
        };
        // Junctions (e.g. "My Music" inside Documents) are skipped so nothing is walked twice.
        var options = new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true, AttributesToSkip = FileAttributes.ReparsePoint };
        var found = new List<string>();
        // Empty paths from unset special folders are dropped, and duplicates are removed ignoring
        // case.
        foreach (var folder in folders.Where(f => f.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase))
        {
            if (!Directory.Exists(folder))
                continue;
            try
            {
                // ToList forces the whole walk inside the try, so an error during enumeration is
                // caught for this folder only.
                var files = new DirectoryInfo(folder).EnumerateFiles("*", options)
                    .Where(f => f.Attributes.HasFlag(FileAttributes.Encrypted))
                    .Select(f => f.FullName)
                    .ToList();
                found.AddRange(files);
                log?.Invoke($"🔍 {folder}: {files.Count} tệp EFS");
            }
            catch (Exception ex)
            {
                log?.Invoke($"⚠️ {folder}: {ex.Message}");
            }
        }

        return found;
    });

    /// <summary>
    /// Both toggles go through RunManageBdeAsync with the mount point placed into the arguments as
    /// given.
    /// </summary>
    public Task EnableBitLockerAsync(string mount, Action<string> log) => RunManageBdeAsync($"-on {mount} -RecoveryPassword", log);

    public Task DisableBitLockerAsync(string mount, Action<string> log) => RunManageBdeAsync($"-off {mount}", log);

    private async Task RunManageBdeAsync(string args, Action<string> log)
    {
        log?.Invoke($"▶ manage-bde {args}");
        // Blank output lines are dropped and trailing spaces trimmed before logging.
        var code = await _proc.RunAsync("manage-bde", args, CancellationToken.None, line =>
        {
            if (!string.IsNullOrWhiteSpace(line))
                log?.Invoke(line.TrimEnd());
        }).ConfigureAwait(false);
        // Success is judged by exit code 0 alone; nothing is thrown either way.
        log?.Invoke(code == 0 ? $"✅ manage-bde {args}" : $"❌ manage-bde {args} (mã thoát {code})");
    }

    /// <summary>
    /// The optional leading group must start with a non-space, which keeps indented lines from
    /// matching.
    /// </summary>
    [GeneratedRegex(@"^(?:\S.*\s)?(\S+)\s+\[([^\]]*)\]\s*$")]
    private static partial Regex VolumeHeader();

    /// <summary>
    /// Accepts a dot or a comma as the decimal mark, since the output is localized.
    /// </summary>
    [GeneratedRegex(@"^(\d+(?:[.,]\d+)?)\s*%$")]
    private static partial Regex PercentValue();
}
