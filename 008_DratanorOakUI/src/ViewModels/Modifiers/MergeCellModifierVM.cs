/*
 * Edits a cell merge through two enum editors, one for the merge mode and one for the primary
 * direction. Each sends its value through ChangeCommand and the matching With method.
 * UpdateFromModifier pushes both values back.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for a cell merge: how the cells are merged and in which direction first.
    /// </summary>
    public sealed class MergeCellModifierVM : ModifierImmutableBaseVM<MergeCellModifier>
    {
        public MergeCellModifierVM(MergeCellModifier modifier) : base(modifier)
        {
            // No option list is passed here, unlike the shape type editor, which passes an
            // explicit list.
            ModeProperty = new DefaultPropertyEditVM<MergeMode>(new EnumPropertyEditVM<MergeMode>(modifier.Mode))
            {
                SetValueCommand = ChangeCommand<MergeMode>((m, v) => m.WithMode(v))
            };
            // The direction is a plain enum value with no mode, like the merge mode.
            DirectionProperty = new DefaultPropertyEditVM<PrimaryMergeDirection>(new EnumPropertyEditVM<PrimaryMergeDirection>(modifier.Direction))
            {
                SetValueCommand = ChangeCommand<PrimaryMergeDirection>((m, v) => m.WithDirection(v))
            };
        }

        public DefaultPropertyEditVM<PrimaryMergeDirection> DirectionProperty { get; }

        public DefaultPropertyEditVM<MergeMode> ModeProperty { get; }

        protected override void UpdateFromModifier(MergeCellModifier modifier, IModifierResult modifierResult)
        {
            ModeProperty.UpdateValue(modifier.Mode);
            DirectionProperty.UpdateValue(modifier.Direction);
        }
    }
}
