namespace GalvoTor.Core.Helpers;

public static class OsVersionHelper
{
    /// <summary>Windows 11 reports major version 10 too; only its build number (22000+) tells it apart.</summary>
    public static bool IsWindows11 => OperatingSystem.IsWindowsVersionAtLeast(10, 0, 22000);
}
