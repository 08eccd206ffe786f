using System.Collections;
using System.Reflection;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Tests.PowerPoint;

/// <summary>
/// A stand-in host object for any interop interface: properties read and write a table, indexers
/// read a list (one-based, as the host counts), methods run the delegate stored under their name,
/// and event handlers are kept so a test can raise them.
/// </summary>
public class FakeHost : DispatchProxy
{
    public Dictionary<string, object> Members { get; } = new();

    public static T Create<T>(params (string Name, object Value)[] members) where T : class
    {
        var proxy = Create<T, FakeHost>();
        foreach (var (name, value) in members)
            ((FakeHost)(object)proxy).Members[name] = value;
        return proxy;
    }

    public static FakeHost Of(object proxy) => (FakeHost)proxy;

    public void Raise(string eventName, params object[] args) => ((Delegate)Members["event " + eventName]).DynamicInvoke(args);

    protected override object Invoke(MethodInfo method, object[] args)
    {
        var name = method.Name;
        if (name.StartsWith("add_"))
        {
            Members.TryGetValue("event " + name[4..], out var old);
            Members["event " + name[4..]] = Delegate.Combine((Delegate)old, (Delegate)args[0]);
            return null;
        }
        if (name.StartsWith("remove_"))
        {
            Members["event " + name[7..]] = Delegate.Remove((Delegate)Members["event " + name[7..]], (Delegate)args[0]);
            return null;
        }
        if (name.StartsWith("set_") && args.Length == 1)
        {
            Members[name[4..]] = args[0];
            return null;
        }

        var key = name.StartsWith("get_") ? name[4..] : name;
        if (!Members.TryGetValue(key, out var value))
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        if (key == "Item" && value is IList list)
            return list[Convert.ToInt32(args[0]) - 1];
        if (key == "Count" && value is IList counted)
            return counted.Count;
        if (value is Delegate call)
        {
            // Optional arguments the caller left out arrive as Type.Missing, which reflection would
            // read as "use the default"; the stored delegate gets null for them instead.
            try { return call.DynamicInvoke(args.Select(a => a == Type.Missing ? null : a).ToArray()); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
        return value;
    }
}

/// <summary>Runs everything on the test's own thread and counts the host objects released.</summary>
public sealed class TestServices : IDispatcherGuard, IComRelease, IThreadContextGateway, IOfficeExceptionHandler
{
    public List<object> Released { get; } = new();
    public List<Exception> Handled { get; } = new();

    public void CheckDispatcher() { }
    public void BeginInvoke(Action action) => action();
    public int IfComObjectThenRelease(object o) { Released.Add(o); return 0; }
    public void SetThreadContext() { }
    public void HandleException(Exception exception) => Handled.Add(exception);
}
