/*
 * Gathers live readings for a system dashboard: processes grouped by name with their memory share,
 * fixed volumes grouped under their physical disks, the active network adapter with Wi-Fi details,
 * suggested developer environment variables, and SMART health cards. External commands (netsh,
 * smartctl, winget) run through the injected IProcessRunner, while the other readings come
 * straight from .NET, WMI and environment APIs. Disk health needs a smartctl path first:
 * FindSmartCtl looks for it, InstallSmartCtlAsync can install it, and GetDiskHealthAsync scans the
 * devices and hands each JSON report to the static parsers. Nothing is kept between calls except
 * the runner.
 */
using System.Diagnostics;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

public sealed class SystemDashboardService(IProcessRunner proc) : ISystemDashboardService
{
    private readonly IProcessRunner _proc = proc;

    public IReadOnlyList<ProcessInfo> GetTopProcesses(int count)
    {
        // The share is taken against the memory the GC reports as available, with a floor of 1 so
        // the percentage never divides by zero.
        var total = Math.Max(1, GC.GetGCMemoryInfo().TotalAvailableMemoryBytes);
        var rows = new List<(string Name, long Ws)>();
        foreach (var p in Process.GetProcesses())
        {
            using (p)
            {
                // Reading a process that has already exited throws, and that process is then
                // skipped. Each Process is disposed whether or not it could be read.
                try { rows.Add((p.ProcessName, p.WorkingSet64)); }
                catch (InvalidOperationException) { /* exited meanwhile */ }
            }
        }
        // Same-named processes merge case-insensitively into one row. For example, two "chrome"
        // rows of 300 MiB and 200 MiB become Count 2 with 500 MiB, which is 3.1% of 16 GiB.
        return rows.GroupBy(r => r.Name, StringComparer.OrdinalIgnoreCase)
            .Select(g => (Name: g.Key, Count: g.Count(), Ws: g.Sum(r => r.Ws)))
            .OrderByDescending(g => g.Ws).Take(count)
            .Select(g => new ProcessInfo
            {
                Name = g.Name,
                Count = g.Count,
                WorkingSetBytes = g.Ws,
                MemoryText = ByteSize.Format(g.Ws),
                Percent = Math.Round(g.Ws * 100.0 / total, 1),
            }).ToList();
    }

    public IReadOnlyList<DiskVolumeGroup> GetDiskGroups()
    {
        // Only fixed drives that are ready are listed. The trailing backslash is trimmed so that
        // "C:\" matches the "C:" keys built from WMI.
        var volumes = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady).Select(d =>
        {
            var used = d.TotalSize - d.TotalFreeSpace;
            // With 500 GB total and 100 GB free, the text reads 400 GB of 500 GB (80%).
            return new DiskUsage
            {
                Name = d.Name.TrimEnd('\\'),
                Label = d.VolumeLabel,
                TotalBytes = d.TotalSize,
                FreeBytes = d.TotalFreeSpace,
                UsageText = $"Đã dùng {ByteSize.Format(used)} / {ByteSize.Format(d.TotalSize)} ({used * 100.0 / Math.Max(1, d.TotalSize):0}%)",
                FreeText = ByteSize.Format(d.TotalFreeSpace),
            };
        }).ToList();

        var groups = new List<DiskVolumeGroup>();
        try
        {
            const string storage = @"root\Microsoft\Windows\Storage";
            // Partitions with no drive letter come back as '\0' and are dropped. The remaining
            // partitions map a letter like "C:" to its disk number.
            var letters = Wmi.Query("SELECT DiskNumber, DriveLetter FROM MSFT_Partition", storage)
                .Where(p => p["DriveLetter"] is char c && c != '\0')
                .ToDictionary(p => $"{(char)p["DriveLetter"]}:".ToUpperInvariant(), p => p.Long("DiskNumber"));
            // The media lookup is keyed by DeviceId as a string, and is later looked up with the
            // disk number's text.
            var media = Wmi.Query("SELECT DeviceId, MediaType FROM MSFT_PhysicalDisk", storage)
                .ToDictionary(d => d.Str("DeviceId"), d => SystemInfoService.MediaName(d.Long("MediaType")));
            foreach (var disk in Wmi.Query("SELECT Number, FriendlyName, Size, BusType FROM MSFT_Disk", storage).OrderBy(d => d.Long("Number")))
            {
                var number = disk.Long("Number");
                // A disk whose letters match no ready fixed volume gets no group.
                var mine = volumes.Where(v => letters.TryGetValue(v.Name.ToUpperInvariant(), out var n) && n == number).ToList();
                if (mine.Count == 0) continue;
                // Empty parts, such as an unknown media type, are removed before the parts are
                // joined with " · ".
                var detail = new[] { ByteSize.Format(disk.Long("Size")), media.GetValueOrDefault(number.ToString(), ""), SystemInfoService.BusName(disk.Long("BusType")) };
                groups.Add(new DiskVolumeGroup { DiskTitle = $"Disk {number}: {disk.Str("FriendlyName")}", DiskDetail = string.Join(" · ", detail.Where(s => s != "")), Volumes = mine });
            }
        }
        catch (ManagementException)
        {
            // No storage namespace: volumes stay ungrouped below.
        }
        // Volumes that no disk claimed land in a trailing group. It gets the generic title when
        // WMI grouping produced nothing, and the "other drives" title otherwise.
        var rest = volumes.Where(v => groups.All(g => !g.Volumes.Contains(v))).ToList();
        if (rest.Count > 0) groups.Add(new DiskVolumeGroup { DiskTitle = groups.Count == 0 ? "Ổ đĩa" : "Ổ khác", Volumes = rest });
        return groups;
    }

    public async Task<NetworkStatus> GetNetworkAsync(CancellationToken ct)
    {
        // Loopback and tunnel adapters, and any adapter that is not up, are ignored.
        var nics = NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType is not (NetworkInterfaceType.Loopback or NetworkInterfaceType.Tunnel))
            .ToList();
        // An adapter counts as having a gateway only if it has an IPv4 gateway other than 0.0.0.0.
        static bool HasGateway(NetworkInterface n) => n.GetIPProperties().GatewayAddresses
            .Any(g => g.Address.AddressFamily == AddressFamily.InterNetwork && !g.Address.Equals(System.Net.IPAddress.Any));
        // An adapter with a gateway is preferred. Otherwise the first adapter that is up is used,
        // and it is then reported as offline with a warning prefix.
        var active = nics.FirstOrDefault(HasGateway) ?? nics.FirstOrDefault();
        if (active == null) return new NetworkStatus { Text = "❌ Không có kết nối mạng" };

        var online = HasGateway(active);
        var ip = active.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork)?.Address;
        var wifi = active.NetworkInterfaceType == NetworkInterfaceType.Wireless80211;
        // Speed is in bits per second, so 1,000,000,000 shows as 1000 Mbps. A speed of zero or an
        // unknown speed leaves the suffix off.
        var status = new NetworkStatus
        {
            IsOnline = online,
            Text = $"{(online ? "" : "⚠️ ")}{(wifi ? "📶 Wi-Fi" : "🌐 Có dây")} · {ip}" + (active.Speed > 0 ? $" · {active.Speed / 1_000_000} Mbps" : ""),
            Adapter = active.Description,
        };
        if (!wifi) return status;

        // The netsh lines are rejoined with '\n' for the parser. A null result keeps the plain
        // wired-style status.
        var w = SystemConfigService.ParseWifiInterface(string.Join('\n', await _proc.LinesAsync("netsh.exe", "wlan show interfaces", ct).ConfigureAwait(false)));
        if (w == null) return status;
        // A value is formatted only when it is present, so an empty channel or rate adds nothing
        // to the detail line.
        static string Part(string v, string format) => v != "" ? string.Format(format, v) : "";
        return status with
        {
            WifiLine = w.Ssid != "" ? $"📶 {w.Ssid} · sóng {w.Signal}" : "",
            WifiDetail = string.Join(" · ", new[] { w.RadioType, w.Band, Part(w.Channel, "kênh {0}"), Part(w.ReceiveRateMbps, "{0} Mbps") }.Where(x => x != "")),
        };
    }

    // ── Developer variables ──
    private static readonly (string Name, Func<string> Find)[] DevVars =
    [
        ("JAVA_HOME", () => NewestDir(Pf("Java"), "jdk*") ?? NewestDir(Pf("Eclipse Adoptium"), "jdk*") ?? NewestDir(Pf("Microsoft"), "jdk*") ?? Existing(Pf(@"Android\Android Studio\jbr"))),
        ("ANDROID_HOME", AndroidSdk),
        ("ANDROID_SDK_ROOT", AndroidSdk),
        ("GOPATH", () => Directory.Exists(Pf("Go")) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "go") : null),
        ("MAVEN_HOME", () => NewestDir(Pf("Apache"), "apache-maven*") ?? NewestDir(@"C:\", "apache-maven*")),
        ("GRADLE_HOME", () => NewestDir(@"C:\Gradle", "gradle-*")),
    ];

    /// <summary>
    /// The DevVars entries above pair a variable name with a finder. Each finder tries its
    /// candidate folders in order and returns null when none exist.
    /// </summary>
    private static string Pf(string sub) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), sub);
    private static string Existing(string dir) => Directory.Exists(dir) ? dir : null;
    private static string AndroidSdk() => Existing(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Android\Sdk"));
    /// <summary>
    /// This returns the matching folder whose name sorts last, case-insensitively. For example,
    /// "jdk-21" is chosen over "jdk-17".
    /// </summary>
    private static string NewestDir(string parent, string pattern) =>
        Directory.Exists(parent) ? Directory.GetDirectories(parent, pattern).OrderByDescending(d => d, StringComparer.OrdinalIgnoreCase).FirstOrDefault() : null;

    /// <summary>
    /// The user scope wins over the machine scope. The process environment is not consulted, and a
    /// variable set in neither scope reads as "".
    /// </summary>
    private static string Current(string name) =>
        Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.User)
        ?? Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.Machine) ?? "";

    public IReadOnlyList<DevEnvVar> GetDevEnvVars() => DevVars.Select(v =>
    {
        var value = Current(v.Name);
        // A finder runs only for variables that are still unset, so a variable that is already set
        // always has an empty SuggestedPath.
        return new DevEnvVar { Name = v.Name, Value = value, SuggestedPath = value == "" ? v.Find() ?? "" : "" };
    }).ToList();

    /// <summary>
    /// The list is re-read on each call, and only entries whose CanConfigure holds are written.
    /// They are written at user scope, so machine settings are left untouched. The return value is
    /// the number of variables written.
    /// </summary>
    public int ConfigureMissingDevEnv(Action<string> log)
    {
        var n = 0;
        foreach (var v in GetDevEnvVars().Where(v => v.CanConfigure))
        {
            Environment.SetEnvironmentVariable(v.Name, v.SuggestedPath, EnvironmentVariableTarget.User);
            log?.Invoke($"{v.Name} = {v.SuggestedPath}");
            n++;
        }
        return n;
    }

    // ── smartctl ──
    public string FindSmartCtl()
    {
        // The standard install folders under both Program Files roots are checked before each PATH
        // entry. Empty entries are removed, and the rest are trimmed before use.
        var dirs = new[] { Pf(@"smartmontools\bin"), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"smartmontools\bin") }
            .Concat((Environment.GetEnvironmentVariable("PATH") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries));
        // Returns null when no candidate folder holds smartctl.exe.
        return dirs.Select(d => Path.Combine(d.Trim(), "smartctl.exe")).FirstOrDefault(File.Exists);
    }

    public async Task<IReadOnlyList<DiskHealthCard>> GetDiskHealthAsync(string smartctl, CancellationToken ct)
    {
        var cards = new List<DiskHealthCard>();
        // Devices are queried one at a time, in the order the scan lists them.
        foreach (var (device, type) in ParseSmartScan(await _proc.LinesAsync(smartctl, "--scan", ct).ConfigureAwait(false)))
        {
            // smartctl's exit code is a bit mask of findings, so the JSON is read whatever it is.
            var json = await _proc.LinesAsync(smartctl, $"-a -j -d {type} {device}", ct).ConfigureAwait(false);
            try
            {
                cards.Add(ParseSmartJson(string.Join("\n", json)));
            }
            catch (JsonException)
            {
                // Unparseable output still yields a card, so every scanned device shows up.
                cards.Add(new DiskHealthCard { Title = device, Device = device, Tone = "warn", HealthText = "⚠️ smartctl không trả về dữ liệu đọc được" });
            }
        }
        return cards;
    }

    /// <summary>(device, type) from `smartctl --scan` lines such as "/dev/sda -d nvme # /dev/sda, NVMe device".</summary>
    public static List<(string Device, string Type)> ParseSmartScan(IEnumerable<string> lines) =>
        lines.Select(l => Regex.Match(l, @"^\s*(\S+)\s+-d\s+(\S+)")).Where(m => m.Success)
            .Select(m => (m.Groups[1].Value, m.Groups[2].Value)).ToList();

    /// <summary>One health card from `smartctl -a -j` output (ATA or NVMe).</summary>
    public static DiskHealthCard ParseSmartJson(string json)
    {
        // The document is disposed on return, which is why every value is copied out into strings
        // and numbers before then.
        using var doc = JsonDocument.Parse(json);
        var r = doc.RootElement;
        // Walks nested properties and returns null as soon as a step is missing or lands on a
        // non-object.
        JsonElement? At(JsonElement e, params string[] path)
        {
            foreach (var p in path)
            {
                if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty(p, out e)) return null;
            }
            return e;
        }
        // Num and Str treat a wrong JSON kind as absent: Num gives null and Str gives "".
        long? Num(params string[] path) => At(r, path) is { ValueKind: JsonValueKind.Number } n ? n.GetInt64() : null;
        string Str(params string[] path) => At(r, path) is { ValueKind: JsonValueKind.String } s ? s.GetString() : "";

        // The ATA attribute table is keyed by id and holds the normalised value and the raw value.
        // A repeated id keeps the last entry. NVMe reports have no table, so it stays empty.
        var attrs = new Dictionary<long, (long Value, long Raw)>();
        if (At(r, "ata_smart_attributes", "table") is { ValueKind: JsonValueKind.Array } table)
            foreach (var a in table.EnumerateArray())
                if (At(a, "id") is { } id)
                    attrs[id.GetInt64()] = (At(a, "value")?.GetInt64() ?? 0, At(a, "raw", "value")?.GetInt64() ?? 0);

        // This is null unless smart_status.passed is a real boolean, and the null later means the
        // status was unreadable.
        var passed = At(r, "smart_status", "passed") is { } ps && ps.ValueKind is JsonValueKind.True or JsonValueKind.False ? ps.GetBoolean() : (bool?)null;
        var nvmeUsed = Num("nvme_smart_health_information_log", "percentage_used");
        var critical = Num("nvme_smart_health_information_log", "critical_warning") ?? 0;
        var mediaErrors = Num("nvme_smart_health_information_log", "media_errors") ?? 0;
        // The raw counts of attributes 5, 197 and 198 are added together. Attributes that are
        // absent add 0.
        var badSectors = new long[] { 5, 197, 198 }.Sum(id => attrs.TryGetValue(id, out var a) ? a.Raw : 0);
        // ATA wear: SSD_Life_Left (231), Media_Wearout_Indicator (233) or Wear_Leveling_Count (177), normalised 0–100.
        double? life = nvmeUsed is { } used ? Math.Max(0, 100 - used)
            : new long[] { 231, 233, 177 }.Where(attrs.ContainsKey).Select(id => (double?)attrs[id].Value).FirstOrDefault(v => v <= 100);
        // An NVMe data unit is counted as 512,000 bytes, so 1000 units gives 512 MB. ATA drives
        // use attribute 241's raw value times the logical block size, which defaults to 512.
        long written = Num("nvme_smart_health_information_log", "data_units_written") is { } units ? units * 512_000
            : attrs.TryGetValue(241, out var lbas) ? lbas.Raw * (Num("logical_block_size") ?? 512) : 0;

        // Danger takes precedence over warn. A life of null makes "life < 10" false, so an unknown
        // wear level alone never warns. A NVMe percentage_used of 95 gives a life of 5 and a warn
        // tone. Above 100, the life clamps to 0.
        var tone = passed == false || critical > 0 ? "danger"
            : passed == null || badSectors > 0 || mediaErrors > 0 || life < 10 ? "warn" : "ok";
        // The unreadable-status text is checked before the generic warn text. For example, 3 bad
        // sectors with a life of 8 reads "(3 lỗi, tuổi thọ còn 8%)".
        var health = tone switch
        {
            "danger" => "❌ Ổ báo lỗi SMART: sao lưu dữ liệu ngay",
            _ when passed == null => "⚠️ Không đọc được trạng thái SMART",
            "warn" => $"⚠️ Có dấu hiệu xuống cấp ({badSectors + mediaErrors} lỗi{(life < 10 ? $", tuổi thọ còn {life:0}%" : "")})",
            _ => "✅ Tốt",
        };
        var device = Str("device", "name");
        // When there is no model name, the device path serves as the title.
        var model = Str("model_name") is { Length: > 0 } mn ? mn : device;
        return new DiskHealthCard
        {
            Title = model,
            Device = device,
            Serial = Str("serial_number"),
            CapacityText = Num("user_capacity", "bytes") is { } b ? ByteSize.Format(b) : "",
            Tone = tone,
            HealthText = health,
            TemperatureText = Num("temperature", "current") is { } t ? $"🌡 {t}°C" : "",
            PowerOnText = Num("power_on_time", "hours") is { } h ? $"⏱ {h:N0} giờ chạy" : "",
            WrittenText = written > 0 ? $"✍ Đã ghi {ByteSize.Format(written)}" : "",
            LifePercent = life,
        };
    }

    public async Task<bool> InstallSmartCtlAsync(Action<string> onLine, CancellationToken ct)
    {
        var code = await _proc.RunAsync("winget.exe", "install -e --id smartmontools.smartmontools --silent --accept-package-agreements --accept-source-agreements", ct, onLine).ConfigureAwait(false);
        // A non-zero winget exit code still counts as success if smartctl.exe can be found
        // afterwards.
        return code == 0 || FindSmartCtl() != null;
    }

    /// <summary>
    /// The shell launch runs on the thread pool, and the returned process handle is released at
    /// once without waiting for the process to exit.
    /// </summary>
    public Task LaunchAsync(string file, string args) =>
        Task.Run(() => Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = true })?.Dispose());
}
