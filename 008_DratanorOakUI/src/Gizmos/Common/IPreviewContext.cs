/*
 * A preview context holding a page key, a project, and original matrices keyed by int.
 * CreateTransform builds a dictionary of the same shape from a ProjectResult for a given page
 * object.
 */
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Media;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IPreviewContext
    {
        ImmutableDictionary<int, Matrix> OriginalMatrix { get; }
        PageKey PageKey { get; }
        Project Project { get; }

        ImmutableDictionary<int, Matrix> CreateTransform(ProjectResult projectResult, PageObjectKey pageObjectKey);
    }
}
