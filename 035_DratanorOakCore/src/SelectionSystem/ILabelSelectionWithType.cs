/*
 * Label selection that also carries a series label type.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface ILabelSelectionWithType : ILabelSelection
{
    SeriesLabelType Type { get; }
}
