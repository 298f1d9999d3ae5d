/*
 * Runs as a tray-only tool: the form is a 1x1 borderless window whose black colour is also its
 * transparency key, and it hides itself shortly after its handle exists. When the handle is
 * created, it records the current brightness and subscribes to power-mode changes. Those changes
 * then set brightness to full on mains power and to zero otherwise, while the tray icon toggles
 * brightness or closes the app. Destroying the handle restores the recorded level and
 * unsubscribes.
 */
using System.ComponentModel;
using Microsoft.Win32;
using Timer = System.Windows.Forms.Timer;

namespace Calbezo.Apps.Tools.PowerSourceAutoBrightness;

public partial class MainForm : Form
{
  /// <summary>
  /// Brightness found at startup, on the 0–255 scale, which is written back when the window handle
  /// is destroyed; null while it has not been read.
  /// </summary>
  private byte? _initialLevel = null;

  public MainForm()
  {
    InitializeComponent();

    this.notifyIcon.MouseClick += new MouseEventHandler(this._notifyIcon_MouseClick);
    this.notifyIcon.MouseDoubleClick += new MouseEventHandler(this._notifyIcon_MouseDoubleClick);

    this.HandleCreated += new EventHandler(this._mainForm_HandleCreated);
    this.HandleDestroyed += new EventHandler(this._mainForm_HandleDestroyed);
  }

  private void _systemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
  {
    // Only power status changes, such as plugging in or unplugging, act here; resume and suspend
    // are ignored.
    if (e.Mode != PowerModes.StatusChange) return;

    ScreenBrightness.SetBrightness(SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Online ? (byte)255 : (byte)0);
  }

  private void _notifyIcon_MouseClick(object? sender, MouseEventArgs e)
  {
    if (e.Button != MouseButtons.Left) return;
    ScreenBrightness.ToogleBrightness();
  }

  private void _notifyIcon_MouseDoubleClick(object? sender, MouseEventArgs e)
  {
    if (e.Button != MouseButtons.Left) return;
    this.Close();
  }

  private void _mainForm_HandleCreated(object? sender, EventArgs e)
  {
    try
    {
      // If WMI cannot be read, cleanup runs with nothing recorded, so nothing is restored, and the
      // process exits with code 0.
      this._initialLevel = ScreenBrightness.GetBrightness();
    }
    catch
    {
      this._mainForm_HandleDestroyed(sender, e);
      Environment.Exit(0);
    }

    // One-shot timer: the first tick hides the form, shows the tray icon and stops the timer.
    Timer t = new Timer { Interval = 100 };
    t.Tick += (s, _) =>
    {
      this.Hide();

      this.notifyIcon.Visible = true;

      (s as Timer)?.Stop();
    };
    t.Start();

    SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this._systemEvents_PowerModeChanged);
  }

  private void _mainForm_HandleDestroyed(object? sender, EventArgs e)
  {
    try
    {
      this.notifyIcon.Visible = false;
      if (this._initialLevel.HasValue) ScreenBrightness.SetBrightness(this._initialLevel.Value);

      // SystemEvents is static, so without this the handler would stay subscribed after the handle
      // is gone.
      SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(this._systemEvents_PowerModeChanged);
    }
    catch { }
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
    {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }

  #region Windows Form Designer generated code

  private NotifyIcon notifyIcon = null!;

  /// <summary>
  ///  Required designer variable.
  /// </summary>
  private IContainer components = null;

  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
    this.notifyIcon = new NotifyIcon(this.components);
    this.SuspendLayout();
    // 
    // notifyIcon
    // 
    this.notifyIcon.Icon = (Icon)resources.GetObject("notifyIcon.Icon")!;
    this.notifyIcon.Text = "PowerSourceAutoBrightness\r\n ⦿ Click: toogle\r\n ⦿⦿ Double: close";
    // 
    // MainForm
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.BackColor = System.Drawing.Color.Black;
    this.ClientSize = new System.Drawing.Size(1, 1);
    this.ForeColor = System.Drawing.Color.Black;
    this.FormBorderStyle = FormBorderStyle.None;
    this.Name = "MainForm";
    this.StartPosition = FormStartPosition.CenterScreen;
    this.Text = "PowerSourceAutoBrightness";
    this.TransparencyKey = System.Drawing.Color.Black;
    this.ResumeLayout(false);
  }

  #endregion
}
