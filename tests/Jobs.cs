/*
 * Runs end-to-end checks of the Lock, volumex, Launch and Settings programs through real windows,
 * the registry and the wave-out volume. Each test starts from empty Software keys and sets the
 * registry state it needs. It then starts a program or form and polls with Pump until the expected
 * window or input appears or about five seconds pass. Pump keeps this thread's message loop
 * running while it waits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Volumex;
using Xunit;

public class Jobs
{
    /// <summary>
    /// Machine is the full path form that Registry.GetValue expects.
    /// </summary>
    const string Key = "\\Software\\ELBENOR Prideto\\Volumex", Machine = "HKEY_LOCAL_MACHINE" + Key;
    [DllImport("coredll")]
    static extern IntPtr FindWindow(string className, string name);
    [DllImport("coredll")]
    static extern bool SetForegroundWindow(IntPtr hWnd);
    [DllImport("coredll")]
    static extern int waveOutGetVolume(IntPtr hwo, out uint volume);

    public Jobs()
    {
        // The false argument skips the error when the tree is absent, so each test starts from the
        // same empty state.
        Registry.CurrentUser.DeleteSubKeyTree("Software", false);
        Registry.LocalMachine.DeleteSubKeyTree("Software", false);
    }

    static void Install(bool pocketShield)
    {
        // Without PocketShield, only the plain Software key is created.
        Registry.CurrentUser.CreateSubKey(pocketShield ? "Software\\PocketShield" : "Software");
    }

    static bool Pump(Func<bool> done)
    {
        // Runs at most 100 rounds of 50 ms, about five seconds. Each round handles pending window
        // messages so that forms in this process keep responding.
        for (int i = 0; i < 100 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        return done();
    }

    static bool Shown(string title)
    {
        return Pump(() => FindWindow(null, title) != IntPtr.Zero);
    }

    static bool Run(string command, string exe)
    {
        // Pending messages are handled first so that windows shown just before are up when the
        // process starts. The result is whether the process exited within 30 seconds.
        Application.DoEvents();
        return Process.Start(command, exe).WaitForExit(30000);
    }

    [Fact]
    public void L1_LockTapsVolumex()
    {
        Form volumex = new Form { Text = "Volumex" };
        Point? tap = null;
        volumex.MouseUp += (s, e) => tap = e.Location;
        volumex.Show();
        Run("mono", "Lock.exe");
        Pump(() => tap != null);
        volumex.Close();
        Assert.Equal(new Point(0, 1), tap);
    }

    [Fact]
    public void L2_LockPressesF7WithoutVolumex()
    {
        string keys = "";
        Form focused = new Form { Text = "focused" };
        focused.KeyDown += (s, e) => keys += "down " + e.KeyCode;
        focused.KeyUp += (s, e) => keys += ", up " + e.KeyCode;
        focused.Show();
        Shown("focused");
        SetForegroundWindow(focused.Handle);
        Run("mono", "Lock.exe");
        Pump(() => keys.Contains("up"));
        focused.Close();
        Assert.Equal("down F7, up F7", keys);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void V1_V4_VolumexStartsSettingsAndExits(bool pocketShield)
    {
        Install(pocketShield);
        if (pocketShield)
        {
            // With PocketShield, only Volicon is set and PSwarning is not. Volumex is still
            // expected to open the settings window and exit.
            Settings.Record(Registry.CurrentUser, "Volicon");
        }
        bool exited = Run("mono", "volumex.exe");
        bool shown = Shown("Volumex settings");
        // Kills any process whose command line contains a space followed by volumex, such as a
        // Volumex started during the test.
        Run("pkill", "-f \" volumex\"");
        Assert.True(exited);
        Assert.True(shown);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void V2_V3_V6_ControllerRunsUntilVolumexCloses(bool pocketShield)
    {
        Install(pocketShield);
        Settings.Record(pocketShield ? Registry.LocalMachine : Registry.CurrentUser, pocketShield ? "PSwarning" : "Volicon");
        Launch launch = new Launch();
        launch.Show();
        bool shown = Shown("Volumex");
        launch.Close();
        Assert.True(shown);
        // In both cases, PSwarning under the local machine is expected to end at 0.
        Assert.Equal(0, Registry.GetValue(Machine, "PSwarning", null));
        Assert.True(Pump(() => FindWindow(null, "Volumex") == IntPtr.Zero));
    }

    [Fact]
    public void V5_TapOpensPanelWhoseSliderSetsVolume()
    {
        Settings.Record(Registry.CurrentUser, "Volicon");
        Launch launch = new Launch();
        launch.Show();
        Run("mono", "Lock.exe");
        Shown("Volume");
        // The slider is the panel's first control.
        TrackBar bar = (TrackBar)Control.FromHandle(FindWindow(null, "Volume")).Controls[0];
        int shownLevel = bar.Value;
        bar.Value = 0x1234;
        uint level;
        waveOutGetVolume(IntPtr.Zero, out level);
        launch.Close();
        // Expects the panel to open with the slider at its maximum.
        Assert.Equal(0xFFFF, shownLevel);
        Assert.Equal(0x12341234u, level);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void S1_OkRecordsSetupAndStartsVolumex(bool pocketShield)
    {
        Install(pocketShield);
        Settings settings = new Settings();
        settings.Show();
        ((Button)settings.Controls[1]).PerformClick();
        object volicon = Registry.GetValue("HKEY_CURRENT_USER" + Key, "Volicon", null);
        object psWarning = Registry.GetValue(Machine, "PSwarning", null);
        bool started = Shown("Volumex");
        Run("pkill", "-f \" volumex\"");
        Assert.Equal(1, volicon);
        Assert.Equal(pocketShield ? (object)1 : null, psWarning);
        Assert.True(started);
    }
}
