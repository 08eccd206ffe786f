/*
 * Edits the AppliesTo setting of an immutable modifier filter with an enum editor over
 * ContextApplicationSetting. A choice produces a new filter from WithAppliesToSetting, and
 * UpdateFromFilter copies AppliesTo back into the editor.
 */
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Filters
{
    public sealed class ModifierFilterVM : FilterImmutableBaseVM<ModifierFilter>
    {
        public ModifierFilterVM(ModifierFilter filter) : base(filter)
        {
            
            AppliesToProperty = new EnumPropertyEditVM<ContextApplicationSetting>(filter.AppliesTo)
            {
                SetValueCommand = ChangeCommand<ContextApplicationSetting>((f, s) => f.WithAppliesToSetting(s))
            };
            
        }

        public IPropertyEditVM<ContextApplicationSetting> AppliesToProperty { get; }

        protected override void UpdateFromFilter(ModifierFilter filter)
        {
            AppliesToProperty.UpdateValue(filter.AppliesTo);
        }
    }
}
