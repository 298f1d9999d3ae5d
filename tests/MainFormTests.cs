/*
 * Runs MainForm and checks the brightness percent left in a temporary file, which the
 * System.Management classes read and write through MONITOR_BRIGHTNESS_FILE. The constructor points
 * that variable at a new file for each test, and Start writes the value before building the form
 * so that the form reads it. Private members are reached by reflection, so renaming notifyIcon or
 * the power handler breaks these tests.
 */
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace Calbezo.Apps.Tools.PowerSourceAutoBrightness.Tests;

public class MainFormTests
{
  private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

  private readonly string _file = Path.GetTempFileName();

  public MainFormTests() => Environment.SetEnvironmentVariable("MONITOR_BRIGHTNESS_FILE", this._file);

  private MainForm Start(string percent)
  {
    File.WriteAllText(this._file, percent);
    MainForm form = new MainForm();
    form.Show();
    // The form hides itself on the first tick of its timer.
    for (int i = 0; i < 100 && form.Visible; i++)
    {
      // DoEvents lets the timer tick run on this thread. The cap of 100 passes of 20 ms limits the
      // wait to about two seconds.
      Application.DoEvents();
      Thread.Sleep(20);
    }
    return form;
  }

  private static NotifyIcon TrayIcon(MainForm form) => (NotifyIcon)typeof(MainForm).GetField("notifyIcon", Private).GetValue(form);

  /// <summary>
  /// OnMouseClick is protected, so reflection invokes it to raise MouseClick as a real click would.
  /// </summary>
  private static void Click(MainForm form, MouseButtons button) =>
    typeof(NotifyIcon).GetMethod("OnMouseClick", Private).Invoke(TrayIcon(form), new object[] { new MouseEventArgs(button, 1, 0, 0, 0) });

  [Fact]
  public void StartHidesTheFormAndShowsTheTrayIcon()
  {
    MainForm form = this.Start("80");
    Assert.False(form.Visible);
    Assert.True(TrayIcon(form).Visible);
    form.Close();
  }

  [Fact]
  public void LeftClickTogglesTheBrightnessAndRightClickDoesNot()
  {
    MainForm form = this.Start("80");
    Click(form, MouseButtons.Left);
    // 80 is above the middle, so a toggle writes 0.
    Assert.Equal("0", File.ReadAllText(this._file));
    Click(form, MouseButtons.Right);
    Assert.Equal("0", File.ReadAllText(this._file));
    form.Close();
  }

  [Fact]
  public void CloseWritesBackTheBrightnessReadAtStart()
  {
    MainForm form = this.Start("80");
    // Changing the value after start means only a restore on Close can bring back 80.
    File.WriteAllText(this._file, "0");
    form.Close();
    Assert.Equal("80", File.ReadAllText(this._file));
  }

  [Fact]
  public void StartWithNoMonitorEndsWithExitCodeZero()
  {
    File.Delete(this._file);
    // Started from the built exe beside the tests, since the program ends through Environment.Exit.
    using Process process = Process.Start("mono", '"' + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PowerSourceAutoBrightness.exe") + '"');
    Assert.True(process.WaitForExit(30000));
    Assert.Equal(0, process.ExitCode);
    Assert.False(File.Exists(this._file));
  }

  [Fact]
  public void PowerResumeLeavesTheBrightnessAlone()
  {
    File.WriteAllText(this._file, "80");
    using MainForm form = new MainForm();
    typeof(MainForm).GetMethod("_systemEvents_PowerModeChanged", Private).Invoke(form, new object[] { null!, new PowerModeChangedEventArgs(PowerModes.Resume) });
    Assert.Equal("80", File.ReadAllText(this._file));
  }
}
