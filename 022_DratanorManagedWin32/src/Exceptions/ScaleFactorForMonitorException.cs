/*
 * Exception that carries a native-sized error value, exposed unchanged through ErrorValue.
 */
namespace Dratanor.ManagedWin32.Exceptions;

public class ScaleFactorForMonitorException : Exception
{
    public ScaleFactorForMonitorException(nint errorValue)
    {
        this.ErrorValue = errorValue;
    }

    public nint ErrorValue { get; }
}
