/*
 * Produces quick find entries for modifiers from the project and selection pipelines, with the
 * command container the items are given; the modifier group key is nullable, so callers may pass
 * no group.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.UI.ViewModels;
using System.Collections.Generic;

namespace Dratanor.Oak.UI.Services
{
    public interface IModifierQuickFindItemFactory
    {
        IEnumerable<IQuickFindItem> CreateItems(IProjectPipeline projectPipeline, ISelectionPipeline selectionPipeline, IStatefulCommandHandlerContainer commands, ModifierKey? modifierGroupKey);
    }
}
