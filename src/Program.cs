namespace Calbezo.Apps.Tools.PowerSourceAutoBrightness;

internal static class Program
{
  /// <summary>
  ///  The main entry point for the application.
  /// </summary>
  [STAThread]
  static void Main()
  {
    // To customize application configuration such as set high DPI settings or default font,
    // see https://aka.ms/applicationconfiguration.
    ApplicationConfiguration.Initialize();

    // Returns once the form closes; its message loop delivers tray and power events.
    Application.Run(new MainForm());
  }
}
