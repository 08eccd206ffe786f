/*
 * Annotation for an auxiliary element, identified by a modifier auxiliary key and an auxiliary
 * type, and exposing a chart direction marked obsolete.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IAuxiliarySyntaxAnnotation : ISyntaxNodeAnnotation
{
    ModifierAuxiliaryKey AuxiliaryKey { get; }
    AuxiliaryType AuxiliaryType { get; }
    [Obsolete]
    ChartDirection ChartDirection { get; }
}
