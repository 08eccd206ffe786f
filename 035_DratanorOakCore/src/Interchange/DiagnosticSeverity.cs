namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// How much a finding of a conversion matters: a note, or something that was left out or changed.
/// </summary>
public enum DiagnosticSeverity
{
    Info,
    Warning,
}
