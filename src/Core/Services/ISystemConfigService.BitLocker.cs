using GalvoTor.Core.Models;

namespace GalvoTor.Core.Services;

public partial interface ISystemConfigService
{
    /// <summary>Volumes from `manage-bde -status`; throws when manage-bde fails.</summary>
    Task<List<BitLockerVolume>> GetBitLockerVolumesAsync();

    /// <summary>Full paths of EFS-encrypted files in the user's folders; one log line per folder.</summary>
    Task<List<string>> ScanEfsFilesAsync(Action<string> log);

    Task EnableBitLockerAsync(string mount, Action<string> log);

    Task DisableBitLockerAsync(string mount, Action<string> log);
}
