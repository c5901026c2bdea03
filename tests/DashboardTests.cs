/*
 * Unit tests for the parsers and pure calculations behind the dashboard and its tool services.
 * They cover battery report XML, SMART JSON and scan lines, RAM channels and install advice, the
 * output of power plan, service, memory and winget commands, and GPU query lines. Each test feeds
 * fixed text and checks the parsed fields. One test builds a view model without running its
 * constructor, so that a computed property can be tested.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using GalvoTor.App.Services.Implementations;
using GalvoTor.App.ViewModels;
using GalvoTor.Core.Services;

namespace GalvoTor.Tests;

public class DashboardTests
{
    [Fact]
    public void Battery_report_health_from_design_and_full_charge()
    {
        const string xml = """
            <?xml version="1.0" encoding="utf-8"?>
            <BatteryReport xmlns="http://schemas.microsoft.com/battery/2012">
              <Batteries>
                <Battery><Id>DELL 5YRYV71</Id><DesignCapacity>60000</DesignCapacity><FullChargeCapacity>45000</FullChargeCapacity><CycleCount>312</CycleCount></Battery>
              </Batteries>
            </BatteryReport>
            """;
        // A full charge of 45000 over a design capacity of 60000 gives the expected health of 75
        // percent.
        var h = RamBatteryService.ParseBatteryReport(xml);
        Assert.Equal(60000, h.DesignMwh);
        Assert.Equal(45000, h.FullChargeMwh);
        Assert.Equal(75, h.Percent);
        Assert.Equal(312, h.CycleCount);
        // A report with no Battery element must parse to null rather than to a zeroed result.
        Assert.Null(RamBatteryService.ParseBatteryReport("<BatteryReport><Batteries/></BatteryReport>"));
    }

    [Fact]
    public void Smartctl_nvme_json_gives_a_healthy_card_with_wear()
    {
        const string json = """
            {"device":{"name":"/dev/nvme0","type":"nvme","protocol":"NVMe"},
             "model_name":"Samsung SSD 980 PRO 1TB","serial_number":"S5GX0T1","user_capacity":{"bytes":1000204886016},
             "smart_status":{"passed":true},
             "nvme_smart_health_information_log":{"critical_warning":0,"percentage_used":3,"data_units_written":20000000,"media_errors":0},
             "temperature":{"current":41},"power_on_time":{"hours":1500}}
            """;
        // With percentage_used 3, the expected LifePercent is 97, that is 100 - 3.
        var c = SystemDashboardService.ParseSmartJson(json);
        Assert.Equal("Samsung SSD 980 PRO 1TB", c.Title);
        Assert.Equal("ok", c.Tone);
        Assert.Equal(97, c.LifePercent);
        Assert.Equal("🌡 41°C", c.TemperatureText);
        // The separator replacements let the check pass whatever digit grouping or decimal mark
        // the current culture uses.
        Assert.Contains("1,500", c.PowerOnText.Replace('.', ','));
        // 1000204886016 bytes / 1024^3 = 931.51, which is expected as "931.5 GB".
        Assert.Equal("931.5 GB", c.CapacityText.Replace(',', '.'));
    }

    [Fact]
    public void Smartctl_failed_ata_disk_is_danger()
    {
        const string json = """
            {"device":{"name":"/dev/sda","type":"sat"},"model_name":"ST1000DM003","smart_status":{"passed":false},
             "ata_smart_attributes":{"table":[{"id":5,"name":"Reallocated_Sector_Ct","value":90,"raw":{"value":120}}]}}
            """;
        // A failed smart_status must give Tone "danger" and a health text that starts with the
        // cross mark.
        var c = SystemDashboardService.ParseSmartJson(json);
        Assert.Equal("danger", c.Tone);
        Assert.StartsWith("❌", c.HealthText);
    }

    [Fact]
    public void Smartctl_scan_lines_give_device_and_type()
    {
        // The trailing empty line yields no entry; every other line gives its path and the word
        // after -d.
        var devices = SystemDashboardService.ParseSmartScan(
            ["/dev/sda -d ata # /dev/sda, ATA device", "/dev/nvme0 -d nvme # /dev/nvme0, NVMe device", ""]);
        Assert.Equal([("/dev/sda", "ata"), ("/dev/nvme0", "nvme")], devices);
    }

    [Theory]
    [InlineData("BANK 0", "ChannelA-DIMM0", "A")]
    [InlineData("P0 CHANNEL B", "DIMM 1", "B")]
    [InlineData("BANK 1", "DIMM_B2", "B")]
    [InlineData("A1_BANK0", "A1_DIMM0", "A")]
    [InlineData("BANK 2", "ChannelC-DIMM0", "")]
    [InlineData("BANK 0", "DIMM1", "")]
    public void Ram_channel_from_bank_label_and_locator(string bank, string locator, string channel) =>
        Assert.Equal(channel, RamBatteryService.ChannelOf(bank, locator));

    [Fact]
    public void Ram_install_advice_for_channel_layouts()
    {
        // Only the triple (1, 1, 2) yields no advice; each of the other triples must produce text
        // containing the phrase shown.
        Assert.Contains("thêm 1 thanh", DashboardViewModel.RamInstallAdviceFor(1, 0, 2));
        Assert.Contains("sang kênh B", DashboardViewModel.RamInstallAdviceFor(2, 0, 4));
        Assert.Contains("cân hai kênh", DashboardViewModel.RamInstallAdviceFor(2, 1, 4));
        Assert.Equal("", DashboardViewModel.RamInstallAdviceFor(1, 1, 2));
    }

    [Fact]
    public void Ram_stick_columns_stay_between_one_and_four()
    {
        // The constructor captures a DispatcherQueue (WinRT), so the object is made without it.
        var vm = (DashboardViewModel)RuntimeHelpers.GetUninitializedObject(typeof(DashboardViewModel));
        var sticks = new ObservableCollection<RamStickInfo>();
        // RamSticks is an auto-property, and its constructor never ran, so the test sets the
        // hidden backing field directly by reflection.
        typeof(DashboardViewModel).GetField("<RamSticks>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(vm, sticks);
        var columns = new List<int>();
        foreach (var n in new[] { 0, 3, 5, 7 }) // one count per branch
        {
            while (sticks.Count < n) sticks.Add(new RamStickInfo());
            // Sticks accumulate across iterations, so the collection holds 0, 3, 5 and then 7
            // items when RamStickColumns is read.
            columns.Add(vm.RamStickColumns);
        }
        // An empty list still gives one column, and 7 sticks are capped at four.
        Assert.Equal([1, 3, 3, 4], columns);
    }

    [Fact]
    public void Tool_output_parsers_read_their_fields()
    {
        // The plan name is expected to be the text in parentheses after the scheme GUID.
        Assert.Equal("Cân bằng", PowerPlanService.ParseActiveScheme(["GUID lược đồ nguồn: 381b4222-f694-41f0-9685-ff5bb260df2e  (Cân bằng)"]));
        // Running and stopped states are read from the STATE line; the OpenService failure line
        // must map to NotInstalled.
        Assert.Equal(PawnIoState.Running, PawnIoService.ParseScQuery(["SERVICE_NAME: PawnIO", "        STATE              : 4  RUNNING"]));
        Assert.Equal(PawnIoState.Stopped, PawnIoService.ParseScQuery(["SERVICE_NAME: PawnIO", "        STATE              : 1  STOPPED"]));
        Assert.Equal(PawnIoState.NotInstalled, PawnIoService.ParseScQuery(["[SC] EnumQueryServicesStatus:OpenService FAILED 1060:"]));
        // The blank lines around the MemoryCompression line must not prevent reading True.
        Assert.True(SystemConfigService.ParseMemoryCompression(["", "MemoryCompression : True", ""]));
        // A bar line with byte counts gives 2.50 / 5.00 = 50 percent, a bare percentage is read as
        // it is, and a line with neither gives null.
        Assert.Equal(50, DashboardViewModel.WingetPercent("  ██████████▒▒▒▒▒  2.50 MB / 5.00 MB"));
        Assert.Equal(45, DashboardViewModel.WingetPercent("   45%"));
        Assert.Null(DashboardViewModel.WingetPercent("Found smartmontools [smartmontools.smartmontools]"));
    }

    [Fact]
    public void Nvidia_smi_line_with_missing_fields()
    {
        // The [N/A] field becomes null while the six numeric fields keep their positions.
        var v = HardwareMonitorService.ParseNvidiaSmi("45, 1395, [N/A], 7, 812, 8192, 30");
        Assert.Equal([45, 1395, null, 7, 812, 8192, 30], v);
    }
}
