/*
 * Answers two separate questions about the current Windows account and caches each answer for the
 * life of the process. The first is whether the process token is elevated. The second is whether
 * the account belongs to the local Administrators group, which is checked through the token's
 * group SIDs, then role checks, then by parsing net.exe localgroup output. Failures resolve to
 * false rather than throwing. TryRestartAsAdmin relaunches the current executable through the
 * shell's runas verb so the user can approve elevation.
 */
using System.Security.Principal;
using System.Diagnostics;

namespace GalvoTor.App.Helpers;

public static class AdminHelper
{
    private static readonly SecurityIdentifier AdministratorsSid =
        new(WellKnownSidType.BuiltinAdministratorsSid, null);

    /// <summary>
    /// A null value means not yet computed. The fields are static with no locking, so concurrent
    /// first calls may each compute the value.
    /// </summary>
    private static bool? _cachedInAdminGroup;
    private static bool? _cachedElevated;

    public static bool IsRunningAsAdmin()
    {
        if (_cachedElevated.HasValue) return _cachedElevated.Value;
        try
        {
            using var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            // Under UAC, IsInRole for the built-in Administrator role is true only for an elevated
            // token, so this measures elevation rather than membership.
            _cachedElevated = principal.IsInRole(WindowsBuiltInRole.Administrator);
            return _cachedElevated.Value;
        }
        catch
        {
            // A failure is cached as false, so later calls never retry.
            _cachedElevated = false;
            return false;
        }
    }

    /// <summary>
    /// Admin account check: Administrators SID or local Administrators membership.
    /// Works for any user name (not hardcoded).
    /// </summary>
    public static bool IsUserInAdministratorsGroup()
    {
        if (_cachedInAdminGroup.HasValue) return _cachedInAdminGroup.Value;

        try
        {
            using var identity = WindowsIdentity.GetCurrent();
            // The checks run cheapest first: token groups, then role checks, and only then a child
            // net.exe process.
            if (HasAdministratorsSidInToken(identity))
            {
                _cachedInAdminGroup = true;
                return true;
            }

            var principal = new WindowsPrincipal(identity);
            if (principal.IsInRole(AdministratorsSid) ||
                principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                _cachedInAdminGroup = true;
                return true;
            }

            _cachedInAdminGroup = IsListedInLocalAdministratorsGroup(identity);
            return _cachedInAdminGroup.Value;
        }
        catch
        {
            // If reading the identity threw, the net.exe check runs with a freshly obtained
            // identity under its own catch, so this path still caches a bool.
            _cachedInAdminGroup = IsListedInLocalAdministratorsGroupSafe();
            return _cachedInAdminGroup.Value;
        }
    }

    /// <summary>
    /// Allow opening the app maintenance UI when the account is an administrator.
    /// </summary>
    public static bool CanOpenApp() => IsUserInAdministratorsGroup();

    /// <summary>
    /// Relaunch app process elevated.
    /// </summary>
    public static bool TryRestartAsAdmin()
    {
        var exe = Environment.ProcessPath;
        if (string.IsNullOrEmpty(exe))
            return false;

        try
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = exe,
                UseShellExecute = true,
                Verb = "runas",
                WorkingDirectory = AppContext.BaseDirectory
            });
            return true;
        }
        catch (System.ComponentModel.Win32Exception)
        {
            // The shell raises Win32Exception when the user declines the elevation prompt. Other
            // exceptions are not caught here.
            return false;
        }
    }

    private static bool HasAdministratorsSidInToken(WindowsIdentity identity)
    {
        if (identity.Groups == null) return false;
        foreach (var group in identity.Groups)
        {
            try
            {
                // A group that is not already a SecurityIdentifier is translated. One that cannot
                // be translated is skipped instead of failing the whole scan.
                var sid = group as SecurityIdentifier ?? (SecurityIdentifier)group.Translate(typeof(SecurityIdentifier));
                if (sid.Equals(AdministratorsSid))
                    return true;
            }
            catch
            {
                // Ignore unresolvable group SIDs.
            }
        }

        return false;
    }

    private static bool IsListedInLocalAdministratorsGroup(WindowsIdentity identity)
    {
        var name = ExtractSamAccountName(identity.Name);
        if (string.IsNullOrEmpty(name))
            return false;
        return NetLocalgroupContainsUser("Administrators", name);
    }

    private static bool IsListedInLocalAdministratorsGroupSafe()
    {
        try
        {
            using var identity = WindowsIdentity.GetCurrent();
            return IsListedInLocalAdministratorsGroup(identity);
        }
        catch
        {
            return false;
        }
    }

    private static string ExtractSamAccountName(string? identityName)
    {
        if (string.IsNullOrWhiteSpace(identityName))
            return "";
        var backslash = identityName.LastIndexOf('\\');
        return backslash < 0 ? identityName : identityName[(backslash + 1)..];
    }

    private static bool NetLocalgroupContainsUser(string groupName, string userName)
    {
        try
        {
            using var p = Process.Start(new ProcessStartInfo
            {
                FileName = "net.exe",
                Arguments = $"localgroup \"{groupName}\"",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            });

            if (p == null)
                return false;

            var output = p.StandardOutput.ReadToEnd();
            // A timeout or a non-zero exit code counts as not a member. Stdout is read to its end
            // before the wait.
            var ok = p.WaitForExit(8000) && p.ExitCode == 0;
            if (!ok)
                return false;

            // Separator, footer and header lines in English and Vietnamese are skipped. Every
            // other line is compared, case-insensitively, as a possible member name.
            foreach (var raw in output.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                var line = raw.Trim();
                if (line.Length == 0)
                    continue;
                if (line.StartsWith("---", StringComparison.Ordinal))
                    continue;
                if (line.StartsWith("The command completed", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (line.StartsWith("Lệnh đã hoàn", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (line.Contains("Members", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (line.Contains("Thành viên", StringComparison.OrdinalIgnoreCase))
                    continue;

                var member = ExtractSamAccountName(line);
                if (member.Equals(userName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
        }
        catch
        {
        }

        return false;
    }
}
