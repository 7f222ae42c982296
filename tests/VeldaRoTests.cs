/*
 * These xUnit tests cover IniFile reads, writes, config parsing and disk reset, the dated log from
 * logfunction, the line-per-value file used by HtspApi, and Program.ScanButtons end to end. Every
 * test uses relative paths, so the constructor must switch the working directory before a test
 * body runs, and Dispose must restore it before deleting the folder.
 */
using System;
using System.IO;
using System.Text;
using Ini;
using VeldaRo;
using Xunit;

// Each test runs in a temporary working directory of its own, which the code reads and writes.
public class VeldaRoTests : IDisposable
{
    /// <summary>
    /// This is captured at field initialisation, before the constructor changes directory, so
    /// Dispose can return to it.
    /// </summary>
    private readonly string home = Directory.GetCurrentDirectory();
    private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public VeldaRoTests()
    {
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(home);
        Directory.Delete(dir, true);
    }

    private static IniFile Settings(string text)
    {
        File.WriteAllText("VeldaRo.ini", text);
        // The file is written relative to the working directory, and IniFile gets the same file by
        // its absolute path.
        return new IniFile(Path.Combine(Directory.GetCurrentDirectory(), "VeldaRo.ini"));
    }

    [Fact]
    public void WrittenValueReadsBackAndMissingKeyReadsEmpty()
    {
        IniFile ini = Settings("");
        ini.IniWriteValue("Disk1", "DiskName", "Bay one");
        Assert.Equal("Bay one", ini.IniReadValue("Disk1", "DiskName"));
        Assert.Equal("", ini.IniReadValue("Disk1", "LogicalDisk"));
    }

    [Fact]
    public void ConfigSettingsTakeOnlyExactYesAndNumbers()
    {
        // Lowercase "yes" must read as false while "YES" reads as true, so the flag match is
        // case-sensitive.
        IniFile ini = Settings("[Disk2]\nLogEvent=YES\nCheckDiskUsage=yes\nCustomProgramDiskPlugged=plug.sh\n" +
            "CustomProgramDiskPluggedHidden=YES\nDiskUsage=85\nScanInterval=30\n");
        IniFile.CONFIG_SETTINGS settings = new IniFile.CONFIG_SETTINGS();
        ini.IniGetConfigSettings(2, ref settings);
        Assert.True(settings.LogEvent);
        Assert.False(settings.CheckDiskUsage);
        Assert.Equal("plug.sh", settings.CustomProgramDiskPlugged);
        Assert.True(settings.CustomProgramDiskPluggedHidden);
        Assert.Equal(85, settings.DiskUsage);
        Assert.Equal(30, settings.ScanInterval);

        // The same settings object is reused through ref, and a blank number must then read as 0.
        ini.IniWriteValue("Disk2", "DiskUsage", "");
        ini.IniGetConfigSettings(2, ref settings);
        Assert.Equal(0, settings.DiskUsage);
    }

    [Fact]
    public void InitDiskValueClearsDiskEntriesOfTheNextSection()
    {
        IniFile ini = Settings("[Disk1]\nDiskName=one\n[Disk2]\nDiskName=two\nPhysicalDisk=p\nLogicalDisk=E:\n" +
            "TotalDiskSize=500\nFreeDiskSize=100\nLogEvent=YES\n");
        // Passing 1 resets the Disk2 section, not Disk1. Its names are blanked, its sizes are set
        // to 0, and LogEvent is kept. The whole file is compared, so key order and "\n" endings
        // must survive.
        ini.IniInitDiskValue(1);
        Assert.Equal("[Disk1]\nDiskName=one\n[Disk2]\nDiskName=\nPhysicalDisk=\nLogicalDisk=\n" +
            "TotalDiskSize=0\nFreeDiskSize=0\nLogEvent=YES\n", File.ReadAllText("VeldaRo.ini"));
    }

    [Fact]
    public void LogWriteAppendsATimedLineToTheDaysFile()
    {
        DateTime before = DateTime.Now;
        new logfunction().Write("x {0}", 5);
        string text = Encoding.Unicode.GetString(File.ReadAllBytes(Path.Combine("log", before.ToString("yyyy-MM-dd") + ".txt")));
        Assert.Matches(@"^\uFEFF\d{4}/\d\d/\d\d \d\d:\d\d:\d\d x 5" + Environment.NewLine + "$", text);
        Assert.StartsWith("\uFEFF" + before.ToString("yyyy/MM/dd"), text);
    }

    [Fact]
    public void ButtonsAndLedsUseTheirOwnIndices()
    {
        File.WriteAllText("selnolio.txt", "0\n0\n0\n0\n0\n0\n1\n0\n");
        Assert.Equal(1, HtspApi.selnolio_is_button_pressed(3));
        Assert.Equal(0, HtspApi.selnolio_is_button_pressed(2));
        HtspApi.selnolio_set_led(3, 1);
        Assert.Equal("0\n0\n0\n0\n0\n0\n1\n1\n", File.ReadAllText("selnolio.txt"));
    }

    [Fact]
    public void PressRunsTheBaysProgramOnceLightsItsLedAndLogs()
    {
        // The ini shipped beside the test binaries is used, so the other sections keep real
        // values, and only Disk2 is overridden.
        IniFile ini = Settings(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VeldaRo.ini")));
        File.WriteAllText("press.sh", "#!/bin/sh\necho ran >> " + Path.Combine(dir, "ran.txt") + "\n");
        // The script must be executable to be started directly, which ties this test to a Unix
        // host.
        System.Diagnostics.Process.Start("chmod", "+x press.sh").WaitForExit();
        ini.IniWriteValue("Disk2", "LogEvent", "YES");
        ini.IniWriteValue("Disk2", "IsCustomProgramButtonPressed", "YES");
        ini.IniWriteValue("Disk2", "CustomProgramButtonPressed", Path.Combine(dir, "press.sh"));
        File.WriteAllText("selnolio.txt", "0\n0\n1\n");

        Program program = new Program();
        program.ScanButtons();
        // The second scan sees the same held button, yet ran.txt must hold one line, so a held
        // press fires only once.
        program.ScanButtons();
        // This leaves the started script time to finish before its output is checked.
        System.Threading.Thread.Sleep(1000);

        Assert.Equal("ran\n", File.ReadAllText("ran.txt"));
        Assert.Equal("0\n0\n1\n1\n", File.ReadAllText("selnolio.txt"));
        Assert.EndsWith(" Disk2 button pressed" + Environment.NewLine,
            File.ReadAllText(Path.Combine("log", DateTime.Now.ToString("yyyy-MM-dd") + ".txt"), Encoding.Unicode));
    }
}
