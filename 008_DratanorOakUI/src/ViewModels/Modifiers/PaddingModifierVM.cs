/*
 * Edits a padding modifier through four number editors, one per side, each stepping by 1 with a
 * minimum of 0. The modifier holds a single Thickness, so an edit to one side builds a whole new
 * Thickness from the new value and the other three editors' current values, then replaces the
 * padding with WithPadding. UpdateFromModifier writes all four sides back into the editors, which
 * keeps the values that later edits read in step with the modifier.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public class PaddingModifierVM : ModifierImmutableBaseVM<PaddingModifier>
    {
        public NumberPropertyEditVM LeftProperty { get; }

        public NumberPropertyEditVM TopProperty { get; }

        public NumberPropertyEditVM RightProperty { get; }

        public NumberPropertyEditVM BottomProperty { get; }

        public PaddingModifierVM(PaddingModifier modifier) : base(modifier)
        {
            // The lambdas read the sibling editors only when a command runs, which is after the
            // constructor has assigned all four.
            LeftProperty = new NumberPropertyEditVM(modifier.Padding.Left)
            {
                SetValueCommand =
                    this.ChangeCommand<double>((m, v) => m.WithPadding(SetLeftPaddingThickness(v))),
                SmallChange = 1.0,
                MinValue = 0.0,
            };
            TopProperty = new NumberPropertyEditVM(modifier.Padding.Top)
            {
                SetValueCommand =
                    this.ChangeCommand<double>((m, v) => m.WithPadding(SetTopPaddingThickness(v))),
                SmallChange = 1.0,
                MinValue = 0.0,
            };
            RightProperty = new NumberPropertyEditVM(modifier.Padding.Right)
            {
                SetValueCommand =
                    this.ChangeCommand<double>((m, v) => m.WithPadding(SetRightPaddingThickness(v))),
                SmallChange = 1.0,
                MinValue = 0.0,
            };
            BottomProperty = new NumberPropertyEditVM(modifier.Padding.Bottom)
            {
                SetValueCommand =
                    this.ChangeCommand<double>((m, v) => m.WithPadding(SetBottomPaddingThickness(v))),
                SmallChange = 1.0,
                MinValue = 0.0,
            };
        }

        /// <summary>
        /// Thickness arguments go left, top, right, bottom. For example, with padding (4, 2, 4, 2)
        /// and a new bottom of 6, the result is (4, 2, 4, 6).
        /// </summary>
        private Thickness SetBottomPaddingThickness(double v)
        {
            var thickness = new Thickness(
                LeftProperty.Value,
                TopProperty.Value,
                RightProperty.Value,
                v
            );
            return thickness;
        }

        /// <summary>
        /// Same pattern for the left side: with (4, 2, 4, 2) and a new left of 0, the result is (0,
        /// 2, 4, 2).
        /// </summary>
        private Thickness SetLeftPaddingThickness(double v)
        {
            var thickness = new Thickness(
                v,
                TopProperty.Value,
                RightProperty.Value,
                BottomProperty.Value
            );
            return thickness;
        }

        private Thickness SetRightPaddingThickness(double v)
        {
            var thickness = new Thickness(
                LeftProperty.Value,
                TopProperty.Value,
                v,
                BottomProperty.Value
            );
            return thickness;
        }

        private Thickness SetTopPaddingThickness(double v)
        {
            var thickness = new Thickness(
                LeftProperty.Value,
                v,
                RightProperty.Value,
                BottomProperty.Value
            );
            return thickness;
        }

        /// <summary>
        /// All four sides are refreshed, since each edit command rebuilds the thickness from these
        /// editors' values.
        /// </summary>
        protected override void UpdateFromModifier(PaddingModifier modifier, IModifierResult modifierResult)
        {
            LeftProperty.UpdateValue(modifier.Padding.Left);
            TopProperty.UpdateValue(modifier.Padding.Top);
            RightProperty.UpdateValue(modifier.Padding.Right);
            BottomProperty.UpdateValue(modifier.Padding.Bottom);
        }
    }
}
