namespace GalvoTor.Core.Services;

/// <summary>Hardware / software specification through WMI and the registry.</summary>
public interface ISystemInfoService
{
    SystemSpec GetSpec();

    /// <summary>Programs listed under the Uninstall keys (HKLM 64/32-bit, HKCU), system components left out.</summary>
    int CountInstalledApps();
}

public sealed class SystemSpec
{
    public string CpuName { get; init; } = "";
    public int CpuCores { get; init; }
    public int CpuThreads { get; init; }
    public int CpuMaxMhz { get; init; }
    public string GpuName { get; init; } = "";
    public long GpuVramBytes { get; init; }
    public string GpuDriver { get; init; } = "";
    public string GpuResolution { get; init; } = "";
    public string Mainboard { get; init; } = "";
    public string MainboardSerial { get; init; } = "";
    public string Bios { get; init; } = "";
    public string BiosSerial { get; init; } = "";
    public long TotalRamBytes { get; init; }
    public string OsName { get; init; } = "";
    public string OsVersion { get; init; } = "";
    public string OsArch { get; init; } = "";
    public string ComputerName { get; init; } = "";
    public string UserName { get; init; } = "";
    public DateTime? OsInstallDate { get; init; }
    public DateTime? LastBoot { get; init; }
    public IReadOnlyList<SpecDiskInfo> Disks { get; init; } = [];
    /// <summary>Printer name and driver, virtual printers (PDF, XPS, OneNote, Fax) included.</summary>
    public IReadOnlyList<(string Name, string Driver, bool IsVirtual)> Printers { get; init; } = [];
    public IReadOnlyList<string> Scanners { get; init; } = [];
}

public sealed class SpecDiskInfo
{
    public string Model { get; init; } = "";
    public string SizeText { get; init; } = "";
    /// <summary>"SSD", "HDD" or "".</summary>
    public string MediaText { get; init; } = "";
    /// <summary>"NVMe", "SATA", "USB" …</summary>
    public string BusText { get; init; } = "";
    public string HealthText { get; init; } = "";
    public string Serial { get; init; } = "";
    public string Detail => string.Join(" · ", new[] { SizeText, MediaText, BusText, HealthText }.Where(s => s != ""));
}
