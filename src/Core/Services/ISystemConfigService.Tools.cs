using GalvoTor.Core.Models;

namespace GalvoTor.Core.Services;

/// <summary>Drivers, Wi-Fi, network, page file, power, clock, hosts, specs, winget, security, UAC.</summary>
public partial interface ISystemConfigService
{
    Task<IReadOnlyList<DriverEntry>> ListDriversAsync(Action<string> log);
    /// <summary>pnputil /export-driver * into dir (created when missing).</summary>
    Task<bool> BackupDriversAsync(string dir, Action<string> log);
    /// <summary>pnputil /add-driver dir\*.inf /subdirs /install.</summary>
    Task<bool> RestoreDriversAsync(string dir, Action<string> log);

    Task<IReadOnlyList<WifiSavedProfile>> GetWifiProfilesAsync(Action<string> log);
    Task<IReadOnlyList<WifiAvailableNetwork>> GetAvailableWifiAsync(Action<string> log);
    /// <summary>The first Wi-Fi interface, or null when the machine has none.</summary>
    Task<WifiInterfaceInfo> GetWifiInterfaceAsync(Action<string> log);

    /// <summary>Adapters that are up, with IPv4, gateway and DNS, as display text.</summary>
    string GetNetworkDetail();
    /// <summary>Name (as netsh knows it) of the adapter that carries the default gateway, or "".</summary>
    string GetPrimaryAdapterName();
    Task<bool> SetStaticIpAsync(string adapter, string ip, string mask, string gateway, Action<string> log);
    Task<bool> SetDhcpAsync(string adapter, Action<string> log);
    /// <summary>primary null = DNS from DHCP.</summary>
    Task<bool> SetDnsAsync(string adapter, string primary, string secondary, Action<string> log);
    Task<bool> FlushDnsAsync(Action<string> log);
    Task<bool> ResetTcpIpAsync(Action<string> log);

    /// <summary>Current page file (initial, maximum) in MB; (0, 0) when Windows manages it.</summary>
    (int InitialMb, int MaxMb) GetPageFileSizes();
    Task<bool> SetPageFileAsync(int initialMb, int maxMb, Action<string> log);
    Task<bool> SetPageFileAutomaticAsync(Action<string> log);

    Task<bool> SetHighPerformancePlanAsync(Action<string> log);
    Task<bool> SetUltimatePerformancePlanAsync(Action<string> log);
    Task<bool> DisableHibernateAsync(Action<string> log);

    Task<bool> SetTimeZoneAsync(string timeZoneId, Action<string> log);
    Task<bool> SyncInternetTimeAsync(Action<string> log);
    bool SetLocalTime(DateTime time, Action<string> log);

    string ReadHosts();
    void WriteHosts(string content);

    /// <summary>Software and hardware specification lines (WMI, Environment).</summary>
    (IReadOnlyList<SpecItem> Software, IReadOnlyList<SpecItem> Hardware) GetSpecs();
    string GetCpuName();
    /// <summary>Maker and model of the machine (or mainboard), for a driver search.</summary>
    string GetMachineModel();

    Task<bool> InstallWingetAsync(Action<string> log);
    Task<bool> UpdateWingetSourcesAsync(Action<string> log);

    /// <summary>Firewall profiles and their state (true = on).</summary>
    Task<IReadOnlyList<(string Profile, bool On)>> GetFirewallStateAsync(Action<string> log);
    /// <summary>Defender real-time protection and tamper protection; null when not read.</summary>
    Task<(bool? RealTime, bool? Tamper)> GetDefenderStatusAsync(Action<string> log);
    Task<bool> SetFirewallAsync(bool on, Action<string> log);
    /// <summary>USBSTOR Start: 3 = allowed, 4 = blocked.</summary>
    void SetUsbStorageAllowed(bool allow);
    /// <summary>True allowed, false blocked, null when not read.</summary>
    bool? IsUsbStorageAllowed();

    /// <summary>HKLM …\Policies\System PromptOnSecureDesktop and ConsentPromptBehaviorAdmin; null = absent.</summary>
    (int? PromptOnSecureDesktop, int? ConsentPromptBehaviorAdmin) ReadUacPolicy();
    /// <summary>Writes the values that are not null.</summary>
    void WriteUacPolicy(int? promptOnSecureDesktop, int? consentPromptBehaviorAdmin);
}
