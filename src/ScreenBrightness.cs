/*
 * Reads and sets the brightness of the first monitor that WMI reports in root\WMI, converting
 * between callers' 0–255 scale and WMI's 0–100 percent.
 */
using System.Management;

namespace Calbezo.Apps.Tools.PowerSourceAutoBrightness;

public static class ScreenBrightness
{
  public static void ToogleBrightness()
  {
    byte level = ScreenBrightness.GetBrightness();

    // Compares the scaled reading, so 50 percent reads as 127 and goes to full, while 51 percent
    // reads as 130 and goes to zero.
    if (level < 128)
    {
      ScreenBrightness.SetBrightness(255);
    }
    else
    {
      ScreenBrightness.SetBrightness(0);
    }
  }

  public static byte GetBrightness()
  {
    ManagementScope scope = new ManagementScope(@"root\WMI");
    SelectQuery query = new SelectQuery("WmiMonitorBrightness");

    using ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
    using ManagementObjectCollection collection = searcher.Get();

    // Stays 0 when no monitor instance is returned.
    byte result = 0;
    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = collection.GetEnumerator())
      if (enumerator.MoveNext())
        result = (byte)enumerator.Current.GetPropertyValue("CurrentBrightness");

    // Truncating conversion: 100 gives 255, and 50 gives 127.5, which becomes 127.
    return (byte)(result * 255 / 100f);
  }

  public static void SetBrightness(byte targetBrightness)
  {
    // Maps 0–255 to the 0–100 percent that WMI expects, rounded; 255 gives 100, 128 and 127 give 50.
    targetBrightness = (byte)Math.Round(targetBrightness * 100f / 255f);

    ManagementScope scope = new ManagementScope(@"root\WMI");
    SelectQuery query = new SelectQuery("WmiMonitorBrightnessMethods");

    using ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
    using ManagementObjectCollection collection = searcher.Get();

    // Only the first instance is set; UInt32.MaxValue is passed as the timeout argument of
    // WmiSetBrightness.
    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = collection.GetEnumerator())
      if (enumerator.MoveNext())
        ((ManagementObject)enumerator.Current).InvokeMethod("WmiSetBrightness", new Object[] { UInt32.MaxValue, targetBrightness });
  }
}
