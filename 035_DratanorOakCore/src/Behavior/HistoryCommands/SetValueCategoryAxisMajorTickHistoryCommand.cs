/*
 * Read-only request to set the major tick of a value-category axis on one chart page object;
 * majorTick is stored without a null check.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetValueCategoryAxisMajorTickHistoryCommand
    {
        public SetValueCategoryAxisMajorTickHistoryCommand(PageObjectKey pageObjectKey, ModableValue<double> majorTick)
        {
            PageObjectKey = pageObjectKey;
            MajorTick = majorTick;
        }

        public ModableValue<double> MajorTick { get; }
        public PageObjectKey PageObjectKey { get; }
    }
}
