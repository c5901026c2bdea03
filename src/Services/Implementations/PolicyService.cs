using Microsoft.Win32;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

/// <summary>
/// Windows policies as DWORD values under HKCU or HKLM; the state is always read back from the
/// registry. The "wmic" row reflects the WMIC capability and is switched through DISM by the view
/// model, so Set ignores it.
/// </summary>
public sealed class PolicyService(IAdvancedToolsService advanced) : IPolicyService
{
    private const string SystemKey = @"Software\Microsoft\Windows\CurrentVersion\Policies\System";
    private const string ExplorerKey = @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";

    private sealed record Definition(string Id, string Name, string Key, int Data = 1);

    private static readonly Definition[] Definitions =
    [
        new("DisableTaskMgr", "Khóa Task Manager", SystemKey),
        new("DisableRegistryTools", "Khóa Registry Editor (regedit)", SystemKey),
        new("DisableCMD", "Khóa Command Prompt (cmd, file .bat)", @"Software\Policies\Microsoft\Windows\System"),
        new("NoControlPanel", "Khóa Control Panel và Settings", ExplorerKey),
        new("NoRun", "Ẩn hộp thoại Run (Win+R)", ExplorerKey),
        new("NoFolderOptions", "Khóa Folder Options", ExplorerKey),
        new("DisableChangePassword", "Chặn đổi mật khẩu (Ctrl+Alt+Del)", SystemKey),
        new("RemoveWindowsStore", "Chặn Microsoft Store", @"Software\Policies\Microsoft\WindowsStore"),
    ];

    private readonly IAdvancedToolsService _advanced = advanced;

    public IReadOnlyList<PolicyItem> GetPolicies(bool system)
    {
        var root = system ? Registry.LocalMachine : Registry.CurrentUser;
        var list = Definitions.Select(d => new PolicyItem { Id = d.Id, Name = d.Name, IsOn = IsSet(root, d) }).ToList();
        list.Add(new PolicyItem { Id = "wmic", Name = "Khóa WMIC (gỡ qua DISM, toàn máy)", IsOn = _advanced.IsWmicLocked() });
        return list;
    }

    public void Set(string id, bool on, bool system)
    {
        if (id == "wmic") return;
        var d = Definitions.FirstOrDefault(x => x.Id == id)
                ?? throw new ArgumentException("Không có policy " + id, nameof(id));
        var root = system ? Registry.LocalMachine : Registry.CurrentUser;
        try
        {
            if (on)
            {
                using var key = root.CreateSubKey(d.Key, true);
                key.SetValue(d.Id, d.Data, RegistryValueKind.DWord);
            }
            else
            {
                using var key = root.OpenSubKey(d.Key, true);
                key?.DeleteValue(d.Id, false);
            }
        }
        catch (Exception ex) when (ex is UnauthorizedAccessException or System.Security.SecurityException)
        {
            // Policies keys (HKCU ones too) are writable only elevated; callers read the state back
            // and show it, and "lock / allow all" has no catch of its own.
        }
    }

    private static bool IsSet(RegistryKey root, Definition d)
    {
        using var key = root.OpenSubKey(d.Key);
        return key?.GetValue(d.Id) is int value && value != 0;
    }
}
