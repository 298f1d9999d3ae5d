namespace Calbezo.Apps.Tools.PowerSourceAutoBrightness;

internal static class ApplicationConfiguration
{
  /// <summary>
  /// Must run before any window is created.
  /// </summary>
  public static void Initialize()
  {
    Application.EnableVisualStyles();
    Application.SetCompatibleTextRenderingDefault(false);
#if NET
    Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
  }
}
