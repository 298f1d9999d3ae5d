// Stand-in for Windows' WMI (System.Management), compiled in its place off Windows, with only the
// members that ScreenBrightness calls. It models one monitor whose brightness, a percent 0-100, is
// kept as text in the file that MONITOR_BRIGHTNESS_FILE names. With the variable unset or its file
// missing no monitor supports brightness, as on a PC whose monitor can't be dimmed: queries throw.
namespace System.Management;

public class ManagementScope
{
  public ManagementScope(string path) { }
}

public class SelectQuery
{
  public SelectQuery(string className) => this.ClassName = className;

  public string ClassName { get; }
}

public class ManagementObjectSearcher : IDisposable
{
  private readonly SelectQuery _query;

  public ManagementObjectSearcher(ManagementScope scope, SelectQuery query) => this._query = query;

  public ManagementObjectCollection Get()
  {
    string? file = Environment.GetEnvironmentVariable("MONITOR_BRIGHTNESS_FILE");
    if (string.IsNullOrEmpty(file) || !File.Exists(file))
      throw new NotSupportedException("No monitor supports " + this._query.ClassName);
    return new ManagementObjectCollection(new ManagementObject(file!));
  }

  public void Dispose() { }
}

public class ManagementObjectCollection : IDisposable
{
  private readonly ManagementObject[] _objects;

  internal ManagementObjectCollection(params ManagementObject[] objects) => this._objects = objects;

  public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(this._objects);

  public void Dispose() { }

  public class ManagementObjectEnumerator : IDisposable
  {
    private readonly ManagementObject[] _objects;
    private int _index = -1;

    internal ManagementObjectEnumerator(ManagementObject[] objects) => this._objects = objects;

    public ManagementBaseObject Current => this._objects[this._index];

    public bool MoveNext() => ++this._index < this._objects.Length;

    public void Dispose() { }
  }
}

public class ManagementBaseObject
{
  protected readonly string _file;

  internal ManagementBaseObject(string file) => this._file = file;

  public object GetPropertyValue(string propertyName)
  {
    if (propertyName != "CurrentBrightness") throw new ArgumentException("Not found: " + propertyName);
    return byte.Parse(File.ReadAllText(this._file));
  }
}

public class ManagementObject : ManagementBaseObject
{
  internal ManagementObject(string file) : base(file) { }

  public object? InvokeMethod(string methodName, object[] args)
  {
    if (methodName != "WmiSetBrightness") throw new ArgumentException("Not found: " + methodName);
    File.WriteAllText(this._file, Convert.ToByte(args[1]).ToString());
    return null;
  }
}
