namespace GalvoTor.Core.Services;

/// <summary>Activation state read from SoftwareLicensingProduct (read-only).</summary>
public interface ILicenseService
{
    Task<string> GetWindowsLicenseAsync();
    /// <summary>"" when no Office licence is installed.</summary>
    Task<string> GetOfficeLicenseAsync();
}
