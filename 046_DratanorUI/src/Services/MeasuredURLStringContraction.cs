namespace Dratanor.UI.Services
{
    /// <summary>
    /// Shortens a file path or URL to the width it is shown in.
    /// </summary>
    public sealed class MeasuredURLStringContraction : IMeasuredStringContraction
    {
    }
}
