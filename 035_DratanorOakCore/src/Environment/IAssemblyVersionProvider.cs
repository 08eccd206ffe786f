namespace Dratanor.Oak.Core.Environment;

/// <summary>
/// The version the add-in reports as its own.
/// </summary>
public interface IAssemblyVersionProvider
{
    Version Version { get; }
}
