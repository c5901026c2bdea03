/*
 * Reads RAM module and battery information from WMI and powercfg, and frees physical memory
 * through Win32 and native calls. GetRamHardware turns each Win32_PhysicalMemory row into a
 * RamStickInfo and folds the rows into one summary. ReadModuleDetails reads the same rows into
 * per-slot text. GetBatteryHealthAsync has powercfg write an XML report to a temp file, parses it
 * with ParseBatteryReport and then deletes the file. OptimizeRam enables two token privileges
 * first, runs each selected step, and compares available physical memory before and after.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

public sealed class RamBatteryService(IProcessRunner proc) : IRamBatteryService
{
    private readonly IProcessRunner _proc = proc;

    public RamHardwareSummary GetRamHardware()
    {
        // Speeds of 0 are treated as unknown by both SpeedText and MinPositive.
        var sticks = Wmi.Query("SELECT * FROM Win32_PhysicalMemory").Select(m =>
        {
            var cap = m.Long("Capacity");
            var rated = (int)m.Long("Speed");
            var running = (int)m.Long("ConfiguredClockSpeed");
            // SpeedText shows both speeds only when the running speed is positive and differs from
            // the rated one. For example, rated 3200 and running 2666 gives "3200 MHz (chạy
            // 2666)". Rated 3200 and running 3200 gives "3200 MHz", and both 0 gives "".
            return new RamStickInfo
            {
                Slot = m.Str("DeviceLocator"),
                BankLabel = m.Str("BankLabel"),
                Channel = ChannelOf(m.Str("BankLabel"), m.Str("DeviceLocator")),
                CapacityBytes = cap,
                CapacityText = ByteSize.Format(cap),
                MemoryType = MemoryTypeName((int)m.Long("SMBIOSMemoryType")),
                Manufacturer = Wmi.CleanSmbios(m.Str("Manufacturer")),
                PartNumber = Wmi.CleanSmbios(m.Str("PartNumber")),
                RatedMhz = rated,
                RunningMhz = running,
                SpeedText = running > 0 && running != rated ? $"{rated} MHz (chạy {running})" : rated > 0 ? $"{rated} MHz" : "",
            };
        }).ToList();

        // Adds up the MemoryDevices counts of every array whose Use is 3, so a machine with
        // several such arrays reports their total.
        var slots = Wmi.Query("SELECT MemoryDevices FROM Win32_PhysicalMemoryArray WHERE Use = 3").Sum(a => (int)a.Long("MemoryDevices"));
        // Mixed modules all run at the slowest one's speed.
        static int MinPositive(IEnumerable<int> xs) => xs.Where(x => x > 0).DefaultIfEmpty(0).Min();
        // MemoryType is taken from the first stick with a non-empty type. RatedMhz and RunningMhz
        // are the lowest positive value over all sticks, so 3200 and 2666 give 2666, and no
        // positive value gives 0.
        return new RamHardwareSummary
        {
            Sticks = sticks,
            TotalSlots = slots,
            TotalBytes = sticks.Sum(s => s.CapacityBytes),
            MemoryType = sticks.Select(s => s.MemoryType).FirstOrDefault(t => t != "") ?? "",
            RatedMhz = MinPositive(sticks.Select(s => s.RatedMhz)),
            RunningMhz = MinPositive(sticks.Select(s => s.RunningMhz)),
        };
    }

    /// <summary>
    /// Channel A / B from DeviceLocator or BankLabel ("ChannelA-DIMM0", "P0 CHANNEL B", "DIMM_A1",
    /// "B2_DIMM0"); "" when neither names channel A or B.
    /// </summary>
    public static string ChannelOf(string bankLabel, string deviceLocator)
    {
        // DeviceLocator is tried before BankLabel. The first text that matches any pattern decides
        // the result, even when that match names a channel other than A or B.
        foreach (var text in new[] { deviceLocator, bankLabel })
        {
            // Null text counts as empty, and upper-casing lets the patterns use capital letters
            // only.
            var t = (text ?? "").ToUpperInvariant();
            // The patterns run from most to least specific. "P0 CHANNEL B" gives B here, "DIMM_A1"
            // falls to the DIMM pattern and gives A, and "B2_DIMM0" only matches the standalone
            // letter-digit pattern and gives B.
            var m = Regex.Match(t, @"CHANNEL\s*[-_]?\s*([A-H])\b");
            if (!m.Success) m = Regex.Match(t, @"DIMM\s*[-_]?\s*([A-H])\d");
            if (!m.Success) m = Regex.Match(t, @"(?:^|[\s_-])([A-H])\d(?:[\s_-]|$)");
            // A match on a letter from C to H returns "" right away, without going on to
            // BankLabel.
            if (m.Success) return m.Groups[1].Value is "A" or "B" ? m.Groups[1].Value : "";
        }
        return "";
    }

    /// <summary>
    /// Maps SMBIOS memory type codes to names; any code not listed gives "".
    /// </summary>
    private static string MemoryTypeName(int smbios) => smbios switch
    {
        20 => "DDR", 21 => "DDR2", 24 => "DDR3", 26 => "DDR4", 34 => "DDR5",
        27 => "LPDDR", 28 => "LPDDR2", 29 => "LPDDR3", 30 => "LPDDR4", 35 => "LPDDR5",
        _ => "",
    };

    /// <summary>
    /// The result is keyed by DeviceLocator, so of two modules with the same locator only the later
    /// one's details remain.
    /// </summary>
    public IReadOnlyDictionary<string, string> ReadModuleDetails()
    {
        var result = new Dictionary<string, string>();
        foreach (var m in Wmi.Query("SELECT * FROM Win32_PhysicalMemory"))
        {
            var parts = new List<string>();
            // Manufacturer and part number are joined with a space, dropping whichever is empty
            // after CleanSmbios.
            var maker = string.Join(" ", new[] { Wmi.CleanSmbios(m.Str("Manufacturer")), Wmi.CleanSmbios(m.Str("PartNumber")) }.Where(s => s != ""));
            if (maker != "") parts.Add(maker);
            if (Wmi.CleanSmbios(m.Str("SerialNumber")) is { Length: > 0 } sn) parts.Add($"S/N {sn}");
            // The value is divided by 1000 and shown as volts, e.g. 1200 → "1.20 V".
            if (m.Long("ConfiguredVoltage") is > 0 and var mv) parts.Add($"{mv / 1000.0:0.00} V");
            if (m.Long("DataWidth") is > 0 and var w) parts.Add($"{w}-bit");
            // Form factors other than 8 and 12 add an empty part, which the filter on the join
            // removes.
            parts.Add(m.Long("FormFactor") switch { 8 => "DIMM", 12 => "SO-DIMM", _ => "" });
            result[m.Str("DeviceLocator")] = string.Join(" · ", parts.Where(p => p != ""));
        }
        return result;
    }

    public BatteryStatus GetBattery()
    {
        // Only the first battery row is read. A machine with no row gets a default BatteryStatus.
        var b = Wmi.Query("SELECT EstimatedChargeRemaining, BatteryStatus, EstimatedRunTime FROM Win32_Battery").FirstOrDefault();
        if (b == null) return new BatteryStatus();
        var status = b.Long("BatteryStatus");
        // Statuses 2, 3 and 6–9 count as on AC, and 6–9 also count as charging. "and" binds
        // tighter than "or" in the pattern, so it reads as 2 or 3 or (6 to 9).
        var onAc = status is 2 or 3 or >= 6 and <= 9;
        var run = b.Long("EstimatedRunTime");
        // RunTimeMinutes stays null on AC, for values of 0 or less, and for the AC sentinel value.
        return new BatteryStatus
        {
            HasBattery = true,
            Percent = (int)b.Long("EstimatedChargeRemaining"),
            OnAc = onAc,
            Charging = status is >= 6 and <= 9,
            // 71582788 is what Win32_Battery reports on AC power.
            RunTimeMinutes = !onAc && run is > 0 and < 71582788 ? (int)run : null,
        };
    }

    public async Task<BatteryHealth> GetBatteryHealthAsync(CancellationToken ct)
    {
        // A new GUID in the file name keeps separate calls from reading or deleting each other's
        // report.
        var path = Path.Combine(Path.GetTempPath(), $"galvotor-battery-{Guid.NewGuid():N}.xml");
        try
        {
            // powercfg's exit code is not used. Only its output lines are kept, for the error
            // message.
            var output = await _proc.LinesAsync("powercfg.exe", $"/batteryreport /xml /output \"{path}\"", ct).ConfigureAwait(false);
            // A missing report file is the failure signal, and powercfg's own output becomes part
            // of the exception text.
            if (!File.Exists(path))
                throw new InvalidOperationException($"powercfg không tạo được báo cáo. {string.Join(" ", output)}".Trim());
            return ParseBatteryReport(await File.ReadAllTextAsync(path, ct).ConfigureAwait(false));
        }
        finally
        {
            // Runs after success, a parse error or cancellation alike. File.Delete does not throw
            // for a missing file, and an IOException leaves the report in temp.
            try { File.Delete(path); } catch (IOException) { /* left in temp */ }
        }
    }

    /// <summary>Sums DesignCapacity / FullChargeCapacity (mWh) over the report's batteries; null when none.</summary>
    public static BatteryHealth ParseBatteryReport(string xml)
    {
        // Elements are matched by local name, so any XML namespace in the report is ignored.
        var batteries = XDocument.Parse(xml).Descendants().Where(e => e.Name.LocalName == "Battery").ToList();
        // Missing or non-numeric values count as 0. Two batteries with 50000 and 45000 design mWh
        // sum to 95000.
        long Sum(string name) => batteries.Sum(b => long.TryParse(b.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value, out var v) ? v : 0);
        // Returning before the cycle count avoids Max on an empty sequence, which would throw.
        if (batteries.Count == 0) return null;
        // CycleCount is the largest over all batteries. When every value is 0 or unparsable it
        // becomes null.
        var cycles = batteries.Select(b => b.Elements().FirstOrDefault(e => e.Name.LocalName == "CycleCount")?.Value)
            .Select(v => int.TryParse(v, out var c) ? c : 0).Max();
        return new BatteryHealth
        {
            DesignMwh = Sum("DesignCapacity"),
            FullChargeMwh = Sum("FullChargeCapacity"),
            CycleCount = cycles > 0 ? cycles : null,
        };
    }

    // ── RAM optimisation (needs admin) ──
    public RamOptimizeResult OptimizeRam(RamOptimizeOptions o)
    {
        var steps = new List<string>();
        // Read before any step, so AvailableAfter minus AvailableBefore covers everything this
        // call freed.
        var before = AvailablePhys();
        // Both privileges are requested before any step. EnablePrivilege returns quietly on
        // failure, so each step reports its own error.
        EnablePrivilege("SeProfileSingleProcessPrivilege");
        EnablePrivilege("SeIncreaseQuotaPrivilege");

        if (o.ProcessWorkingSets)
        {
            var done = 0;
            // Every process is tried. Those that cannot be opened with quota and limited-query
            // rights are skipped and not counted, and done counts only successful EmptyWorkingSet
            // calls.
            foreach (var p in Process.GetProcesses())
            {
                // using disposes each Process object, while the native handle from OpenProcess is
                // closed separately.
                using (p)
                {
                    var h = OpenProcess(ProcessSetQuota | ProcessQueryLimitedInformation, false, p.Id);
                    if (h == IntPtr.Zero) continue;
                    if (EmptyWorkingSet(h)) done++;
                    CloseHandle(h);
                }
            }
            steps.Add($"✅ Dọn working set của {done} tiến trình");
        }
        // Flushing the system file cache is how the system working set is emptied.
        if (o.SystemWorkingSets)
            steps.Add(SetSystemFileCacheSize(-1, -1, 0)
                ? "✅ Dọn working set hệ thống"
                : $"❌ Dọn working set hệ thống: lỗi {Marshal.GetLastWin32Error()} (cần quyền quản trị)");
        // The three memory-list commands run as separate calls in this fixed order: flush
        // Modified, purge Standby, then purge low-priority Standby. Each adds its own success or
        // error line.
        if (o.FlushModified) steps.Add(MemoryListCommand(MemoryFlushModifiedList, "Ghi danh sách Modified"));
        if (o.PurgeStandby) steps.Add(MemoryListCommand(MemoryPurgeStandbyList, "Xả danh sách Standby"));
        if (o.PurgeLowStandby) steps.Add(MemoryListCommand(MemoryPurgeLowPriorityStandbyList, "Xả Standby ưu tiên thấp"));
        return new RamOptimizeResult { AvailableBefore = before, AvailableAfter = AvailablePhys(), Steps = steps };
    }

    private static string MemoryListCommand(int command, string caption)
    {
        // The command is passed by reference as a 4-byte buffer. Status 0 is success, and any
        // other status is shown as eight hex digits.
        var status = NtSetSystemInformation(SystemMemoryListInformation, ref command, sizeof(int));
        return status == 0 ? $"✅ {caption}" : $"❌ {caption}: NTSTATUS 0x{status:X8} (cần quyền quản trị)";
    }

    private static long AvailablePhys()
    {
        // dwLength must hold the struct size before the call; on failure 0 is returned as the
        // available amount.
        var m = new MemoryStatusEx { dwLength = (uint)Marshal.SizeOf<MemoryStatusEx>() };
        return GlobalMemoryStatusEx(ref m) ? (long)m.ullAvailPhys : 0;
    }

    private static void EnablePrivilege(string name)
    {
        // If the current process token cannot be opened, the privilege simply stays as it was.
        if (!OpenProcessToken(Process.GetCurrentProcess().Handle, TokenAdjustPrivileges | TokenQuery, out var token)) return;
        try
        {
            // One privilege per call, marked enabled; the LUID is filled by LookupPrivilegeValue
            // straight into the struct.
            var tp = new TokenPrivileges { PrivilegeCount = 1, Attributes = SePrivilegeEnabled };
            if (LookupPrivilegeValue(null, name, out tp.Luid))
                AdjustTokenPrivileges(token, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
        }
        finally
        {
            // The token handle is closed whether or not the lookup succeeded.
            CloseHandle(token);
        }
    }

    private const int SystemMemoryListInformation = 80;
    private const int MemoryFlushModifiedList = 3, MemoryPurgeStandbyList = 4, MemoryPurgeLowPriorityStandbyList = 5;
    private const uint ProcessSetQuota = 0x0100, ProcessQueryLimitedInformation = 0x1000;
    private const uint TokenAdjustPrivileges = 0x0020, TokenQuery = 0x0008, SePrivilegeEnabled = 0x2;

    [StructLayout(LayoutKind.Sequential)]
    private struct MemoryStatusEx
    {
        public uint dwLength, dwMemoryLoad;
        public ulong ullTotalPhys, ullAvailPhys, ullTotalPageFile, ullAvailPageFile, ullTotalVirtual, ullAvailVirtual, ullAvailExtendedVirtual;
    }

    // LUID is two 32-bit halves: 4-byte packing matches the native layout.
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    private struct TokenPrivileges
    {
        public uint PrivilegeCount;
        public long Luid;
        public uint Attributes;
    }

    [DllImport("ntdll.dll")] private static extern int NtSetSystemInformation(int infoClass, ref int info, int length);
    [DllImport("kernel32.dll", SetLastError = true)] private static extern IntPtr OpenProcess(uint access, bool inherit, int pid);
    [DllImport("kernel32.dll")] private static extern bool CloseHandle(IntPtr handle);
    [DllImport("kernel32.dll", SetLastError = true)] private static extern bool SetSystemFileCacheSize(nint minimum, nint maximum, uint flags);
    [DllImport("psapi.dll")] private static extern bool EmptyWorkingSet(IntPtr process);
    [DllImport("kernel32.dll")] private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx status);
    [DllImport("advapi32.dll", SetLastError = true)] private static extern bool OpenProcessToken(IntPtr process, uint access, out IntPtr token);
    [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)] private static extern bool LookupPrivilegeValue(string system, string name, out long luid);
    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool AdjustTokenPrivileges(IntPtr token, bool disableAll, ref TokenPrivileges state, uint length, IntPtr previous, IntPtr returnLength);
}
