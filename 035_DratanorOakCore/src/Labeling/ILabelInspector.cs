/*
 * Looks up label information for a page object, reaching the label either through a syntax node
 * path or through a selector; both overloads take the same withTextAlignment flag.
 */
namespace Dratanor.Oak.Core.Labeling;

using System.Numerics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Values;

public interface ILabelInspector
{
    LabelInfo FindInfo(
        PageObjectKey pageObjectKey,
        ISyntaxNodePath nodePath,
        bool withTextAlignment);

    LabelInfo FindInfo(
        PageObjectKey pageObjectKey,
        ISyntaxNodeSelector selector,
        bool withTextAlignment);
}
