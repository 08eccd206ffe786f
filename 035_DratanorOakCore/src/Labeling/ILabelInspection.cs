using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Labeling;

/// <summary>
/// Reads the text, style and bounds of a label from a project result.
/// </summary>
public interface ILabelInspection
{
    LabelInfo? FindInfo(ProjectResult projectResult, PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, bool withTextAlignment);

    LabelInfo? FindInfo(ProjectResult projectResult, PageObjectKey pageObjectKey, ISyntaxNodeSelector selector, bool withTextAlignment);
}
