namespace GalvoTor.Core.Models;

/// <summary>One volume as `manage-bde -status` describes it.</summary>
public sealed class BitLockerVolume
{
    /// <summary>Drive letter with colon ("C:"), or the volume path when it has no letter.</summary>
    public string MountPoint { get; set; } = "";
    public string Label { get; set; } = "";
    public string Size { get; set; } = "";
    public string ConversionStatus { get; set; } = "";
    public string ProtectionStatus { get; set; } = "";
    public double EncryptionPercent { get; set; }
}
