/*
 * Builds a one-shot SystemSpec describing this PC from WMI queries (processor, video, board, BIOS,
 * OS, memory, printers, imaging devices, disks) and the Windows NT CurrentVersion registry key,
 * and separately counts installed programs from the Uninstall registry keys. GetSpec runs every
 * query in turn on the calling thread. Where a WMI object is absent, it fills the field with an
 * empty string, zero or null instead of failing. GPU memory and disk details come from helper
 * methods that try a richer source first and fall back to a plainer one.
 */
using System.Management;
using Microsoft.Win32;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

public sealed class SystemInfoService : ISystemInfoService
{
    public SystemSpec GetSpec()
    {
        // Kept as a full list because cores and threads are summed over every processor, while
        // name and clock come from the first one. For example, two 8-core processors give CpuCores
        // 16.
        var cpus = Wmi.Query("SELECT Name, NumberOfCores, NumberOfLogicalProcessors, MaxClockSpeed FROM Win32_Processor");
        var gpu = ReadGpu();
        // FirstOrDefault leaves board, bios, os and cs null when WMI returns no instance, and each
        // field below checks for that.
        var board = Wmi.Query("SELECT Manufacturer, Product, SerialNumber FROM Win32_BaseBoard").FirstOrDefault();
        var bios = Wmi.Query("SELECT Manufacturer, SMBIOSBIOSVersion, ReleaseDate, SerialNumber FROM Win32_BIOS").FirstOrDefault();
        var os = Wmi.Query("SELECT Caption, BuildNumber, OSArchitecture, InstallDate, LastBootUpTime FROM Win32_OperatingSystem").FirstOrDefault();
        var cs = Wmi.Query("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem").FirstOrDefault();
        // Used only for DisplayVersion and UBR in OsVersion. A null key leaves those parts blank,
        // and the key is disposed when GetSpec returns.
        using var nt = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");

        var printers = Wmi.Query("SELECT Name, DriverName, PortName FROM Win32_Printer").Select(p =>
        {
            // Name, driver and port are joined so that one keyword test covers all three. For
            // example, a printer named "Microsoft Print to PDF" matches "PDF" and is marked
            // virtual.
            var text = $"{p.Str("Name")} {p.Str("DriverName")} {p.Str("PortName")}";
            // The match is a case-insensitive substring test, so a hit anywhere in the joined text
            // flags the printer as virtual.
            var isVirtual = new[] { "PDF", "XPS", "OneNote", "Fax", "PORTPROMPT:", "nul:" }.Any(k => text.Contains(k, StringComparison.OrdinalIgnoreCase));
            return (p.Str("Name"), p.Str("DriverName"), isVirtual);
        }).ToList();

        return new SystemSpec
        {
            CpuName = cpus.FirstOrDefault()?.Str("Name") ?? "",
            CpuCores = (int)cpus.Sum(c => c.Long("NumberOfCores")),
            CpuThreads = (int)cpus.Sum(c => c.Long("NumberOfLogicalProcessors")),
            CpuMaxMhz = (int)(cpus.FirstOrDefault()?.Long("MaxClockSpeed") ?? 0),
            GpuName = gpu.Name,
            GpuVramBytes = gpu.Vram,
            GpuDriver = gpu.Driver,
            GpuResolution = gpu.Resolution,
            Mainboard = board == null ? "" : $"{Wmi.CleanSmbios(board.Str("Manufacturer"))} {Wmi.CleanSmbios(board.Str("Product"))}".Trim(),
            MainboardSerial = board == null ? "" : Wmi.CleanSmbios(board.Str("SerialNumber")),
            Bios = bios == null ? "" : $"{bios.Str("Manufacturer")} {bios.Str("SMBIOSBIOSVersion")}".Trim() + (Date(bios.Str("ReleaseDate")) is { } rd ? $" ({rd:dd/MM/yyyy})" : ""),
            BiosSerial = bios == null ? "" : Wmi.CleanSmbios(bios.Str("SerialNumber")),
            TotalRamBytes = cs?.Long("TotalPhysicalMemory") ?? 0,
            OsName = os?.Str("Caption") ?? "",
            OsVersion = $"{nt?.GetValue("DisplayVersion")} (build {os?.Str("BuildNumber")}.{nt?.GetValue("UBR")})".Trim(),
            OsArch = os?.Str("OSArchitecture") ?? "",
            ComputerName = Environment.MachineName,
            UserName = Environment.UserName,
            OsInstallDate = Date(os?.Str("InstallDate")),
            LastBoot = Date(os?.Str("LastBootUpTime")),
            Disks = ReadDisks(),
            Printers = printers,
            Scanners = Wmi.Query("SELECT Name FROM Win32_PnPEntity WHERE PNPClass = 'Image'").Select(s => s.Str("Name")).ToList(),
        };
    }

    /// <summary>
    /// Parses a CIM datetime string with ManagementDateTimeConverter. An empty or null string, or
    /// one the converter rejects with ArgumentOutOfRangeException, gives null; no other exception
    /// type is caught here.
    /// </summary>
    private static DateTime? Date(string cim)
    {
        if (string.IsNullOrEmpty(cim)) return null;
        try { return ManagementDateTimeConverter.ToDateTime(cim); }
        catch (ArgumentOutOfRangeException) { return null; }
    }

    /// <summary>The adapter with the most memory; VRAM from the driver's qwMemorySize (AdapterRAM stops at 4 GB).</summary>
    internal static (string Name, long Vram, string Driver, string Resolution) ReadGpu()
    {
        // An empty Item1 marks that nothing has been chosen yet, so the first adapter is always
        // taken. A later adapter replaces it only with strictly more VRAM, so ties keep the
        // earlier one.
        var best = ("", 0L, "", "");
        foreach (var v in Wmi.Query("SELECT Name, AdapterRAM, DriverVersion, CurrentHorizontalResolution, CurrentVerticalResolution FROM Win32_VideoController"))
        {
            var name = v.Str("Name");
            // The registry size wins when it is positive; otherwise WMI AdapterRAM is used. For
            // example, an 8 GB card whose AdapterRAM is capped still gets 8 GB from qwMemorySize.
            var vram = QwMemorySize(name) is > 0 and var q ? q : v.Long("AdapterRAM");
            // Resolution text such as "1920×1080" is built only for an adapter with a positive
            // horizontal resolution; any other adapter gets "".
            var res = v.Long("CurrentHorizontalResolution") > 0 ? $"{v.Long("CurrentHorizontalResolution")}×{v.Long("CurrentVerticalResolution")}" : "";
            if (best.Item1 == "" || vram > best.Item2) best = (name, vram, v.Str("DriverVersion"), res);
        }
        return best;
    }

    /// <summary>
    /// Walks the subkeys of the device-class key and returns the first one whose DriverDesc equals
    /// the WMI adapter name exactly and whose qwMemorySize is stored as a 64-bit value. A result of
    /// 0 means no match, which makes ReadGpu fall back to AdapterRAM. Two adapters with the same
    /// name receive the same figure.
    /// </summary>
    private static long QwMemorySize(string driverDesc)
    {
        using var cls = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}");
        foreach (var sub in cls?.GetSubKeyNames() ?? [])
        {
            try
            {
                // The subkey is opened inside the try, so one that denies access is skipped and
                // the scan moves on to the next subkey.
                using var k = cls.OpenSubKey(sub);
                if (k?.GetValue("DriverDesc") as string == driverDesc && k.GetValue("HardwareInformation.qwMemorySize") is long size)
                    return size;
            }
            catch (System.Security.SecurityException) { /* "Properties" key is locked */ }
        }
        return 0;
    }

    /// <summary>
    /// Tries MSFT_PhysicalDisk in the Storage namespace first, for media, bus and health. Wmi.Query
    /// builds its list inside the try, so a ManagementException from that namespace reaches the
    /// Win32_DiskDrive fallback, where MediaText and HealthText stay unset.
    /// </summary>
    private static List<SpecDiskInfo> ReadDisks()
    {
        try
        {
            return Wmi.Query("SELECT FriendlyName, Size, MediaType, BusType, HealthStatus, SerialNumber FROM MSFT_PhysicalDisk", @"root\Microsoft\Windows\Storage")
                .Select(d => new SpecDiskInfo
                {
                    Model = d.Str("FriendlyName"),
                    SizeText = ByteSize.Format(d.Long("Size")),
                    MediaText = MediaName(d.Long("MediaType")),
                    BusText = BusName(d.Long("BusType")),
                    HealthText = d.Long("HealthStatus") switch { 0 => "✅ Khỏe", 1 => "⚠️ Cảnh báo", 2 => "❌ Lỗi", _ => "" },
                    Serial = d.Str("SerialNumber"),
                }).ToList();
        }
        catch (ManagementException)
        {
            // Storage namespace missing: the classic class has no media type or health.
            return Wmi.Query("SELECT Model, Size, InterfaceType, SerialNumber FROM Win32_DiskDrive")
                .Select(d => new SpecDiskInfo { Model = d.Str("Model"), SizeText = ByteSize.Format(d.Long("Size")), BusText = d.Str("InterfaceType"), Serial = d.Str("SerialNumber") })
                .ToList();
        }
    }

    /// <summary>
    /// Media codes not listed here map to "", so no raw number reaches the UI.
    /// </summary>
    internal static string MediaName(long mediaType) => mediaType switch { 3 => "HDD", 4 => "SSD", 5 => "SCM", _ => "" };

    internal static string BusName(long busType) => busType switch
    {
        1 => "SCSI", 3 => "ATA", 6 => "Fibre Channel", 7 => "USB", 8 => "RAID", 10 => "SAS", 11 => "SATA",
        12 => "SD", 13 => "MMC", 15 => "File-backed", 16 => "Storage Spaces", 17 => "NVMe", _ => "",
    };

    /// <summary>
    /// Counts distinct display names across the 64-bit and 32-bit machine-wide Uninstall keys and
    /// the current user's key. Names are trimmed and the set ignores case, so "App" and "app "
    /// registered in two places count once.
    /// </summary>
    public int CountInstalledApps()
    {
        var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        void Scan(RegistryKey root, RegistryView view)
        {
            // Maps the passed root to its hive and reopens it in the requested view, so the same
            // path can be read in both the 64-bit and the 32-bit registry view.
            using var baseKey = RegistryKey.OpenBaseKey(root == Registry.LocalMachine ? RegistryHive.LocalMachine : RegistryHive.CurrentUser, view);
            using var un = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
            foreach (var sub in un?.GetSubKeyNames() ?? [])
            {
                using var k = un.OpenSubKey(sub);
                // Entries without a non-blank string DisplayName are skipped, as are entries with
                // SystemComponent 1 or any ParentKeyName value.
                if (k?.GetValue("DisplayName") is not string name || string.IsNullOrWhiteSpace(name)) continue;
                if (k.GetValue("SystemComponent") is int sc && sc == 1) continue;
                if (k.GetValue("ParentKeyName") != null) continue;
                names.Add(name.Trim());
            }
        }
        Scan(Registry.LocalMachine, RegistryView.Registry64);
        Scan(Registry.LocalMachine, RegistryView.Registry32);
        Scan(Registry.CurrentUser, RegistryView.Default);
        return names.Count;
    }
}
