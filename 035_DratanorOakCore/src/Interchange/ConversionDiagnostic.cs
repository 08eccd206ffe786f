/*
 * Immutable record carrying a severity, a message and an optional context string that defaults to
 * null.
 */
namespace Dratanor.Oak.Core.Interchange;

public sealed record ConversionDiagnostic(DiagnosticSeverity Severity, string Message, string? Context = null);
