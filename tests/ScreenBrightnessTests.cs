using Xunit;

// The WMI stand-in reads one environment variable of the process, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calbezo.Apps.Tools.PowerSourceAutoBrightness.Tests;

public class ScreenBrightnessTests
{
  [Fact]
  public void ReadsPercentOnByteScaleTogglesAroundMiddleAndThrowsWithNoMonitor()
  {
    string file = Path.GetTempFileName();
    Environment.SetEnvironmentVariable("MONITOR_BRIGHTNESS_FILE", file);

    File.WriteAllText(file, "50");
    Assert.Equal(127, ScreenBrightness.GetBrightness());
    ScreenBrightness.ToogleBrightness();
    Assert.Equal("100", File.ReadAllText(file));

    File.WriteAllText(file, "51");
    ScreenBrightness.ToogleBrightness();
    Assert.Equal("0", File.ReadAllText(file));

    File.Delete(file);
    Assert.ThrowsAny<Exception>(() => ScreenBrightness.GetBrightness());
  }
}
