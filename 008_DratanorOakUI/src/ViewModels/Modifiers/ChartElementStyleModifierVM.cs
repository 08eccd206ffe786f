/*
 * Edits the style of a chart element style modifier through one enum editor built in the
 * constructor.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for the style a chart element is drawn in.
    /// </summary>
    public sealed class ChartElementStyleModifierVM : ModifierImmutableBaseVM<ChartElementStyleModifier>
    {
        public ChartElementStyleModifierVM(ChartElementStyleModifier modifier) : base(modifier)
        {
            // An edit passes the chosen style to WithStyle through the base ChangeCommand.
            StyleProperty = new DefaultPropertyEditVM<ChartElementStyle>(new EnumPropertyEditVM<ChartElementStyle>(modifier.Style))
            {
                SetValueCommand = ChangeCommand<ChartElementStyle>((m, v) => m.WithStyle(v))
            };
        }

        public DefaultPropertyEditVM<ChartElementStyle> StyleProperty { get; }

        protected override void UpdateFromModifier(ChartElementStyleModifier modifier, IModifierResult modifierResult)
        {
            // Later modifiers only refresh the existing editor; no new editor is built.
            StyleProperty.UpdateValue(modifier.Style);
        }
    }
}
