/*
 * Assertion and failure helpers for debug builds. Calls to every method here are removed when the
 * calling code is compiled without the DEBUG symbol, and their arguments are then not evaluated
 * either. Assert with a message and Fail check UnitTestDetector: under a test framework they throw
 * so the test fails, and otherwise they break into an attached debugger.
 */
using System.Diagnostics;

namespace Dratanor.Library.Diagnostics;

public static class Debug
{
    [Conditional("DEBUG")]
    public static void Assert(bool condition)
    {
    }

    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message)
    {
        // A holding condition returns at once, so the checks below run only on failure.
        if (condition) return;

        // Under a test runner this throws a plain Exception, while Fail throws DebugFailException.
        if (UnitTestDetector.IsIsRunningFromUnitTest)
        {
            throw new Exception($"Debug assert failed with message: {message}");
        }

        // With no debugger attached, a failed assert outside tests returns with no visible effect.
        if (Debugger.IsAttached)
        {
            Debugger.Break();
        }
    }

    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message, Options options)
    {
    }

    [Conditional("DEBUG")]
    public static void Fail(string message, bool throwExceptionDuringUnitTest = true)
    {
        // The non-short-circuit & gives the same result as && here because both operands are plain
        // bools. Passing false for throwExceptionDuringUnitTest makes a test run fall through to
        // the debugger check.
        if (UnitTestDetector.IsIsRunningFromUnitTest & throwExceptionDuringUnitTest)
        {
            throw new DebugFailException($"Debug.Fail: {message}");
        }

        if (Debugger.IsAttached)
        {
            Debugger.Break();
        }
    }

    [Conditional("DEBUG")]
    public static void Indent()
    {
    }

    [Conditional("DEBUG")]
    public static void Unindent()
    {
    }

    [Conditional("DEBUG")]
    public static void WriteLine(object s)
    {
    }

    [Conditional("DEBUG")]
    public static void WriteLine(string s)
    {
        string debugString = DateTime.Now.ToString() + "\t" + s;
    }

    [Conditional("DEBUG")]
    public static void WriteWarning(string message)
    {
    }

    public enum Options
    {
        None = 0,
        SkipIfUnitTesting = 1,
    }
}
