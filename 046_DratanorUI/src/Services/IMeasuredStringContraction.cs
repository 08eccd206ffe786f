namespace Dratanor.UI.Services
{
    /// <summary>
    /// Shortens a text to the width it is shown in.
    /// </summary>
    public interface IMeasuredStringContraction
    {
    }
}
