/*
 * Presents a clear modifier's seventeen on/off flags as bindable boolean editors, one per flag,
 * inside a view model that holds an immutable modifier. Each editor is seeded from the modifier it
 * was built with. Its command hands a modifier and the new bool to the matching WithClear method.
 * The base class calls UpdateFromModifier to push a modifier's flags back into the same editors,
 * so the editor objects the view binds to stay in place.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Works over a ClearModifier through ModifierImmutableBaseVM, so flag changes are expressed as
    /// With calls that return a modifier rather than as setters on the one it holds.
    /// </summary>
    public sealed class ClearModifierVM : ModifierImmutableBaseVM<ClearModifier>
    {
        /// <summary>
        /// Every editor wraps a BoolPropertyEditVM that starts from the constructor's modifier, so
        /// the view shows correct values before any UpdateFromModifier call arrives.
        /// </summary>
        public ClearModifierVM(ClearModifier modifier)
            : base(modifier)
        {
            // The lambda gets the modifier and the value the user chose; unchecking Fill, for
            // example, runs m.WithClearFill(false) and returns its result. Each editor's lambda
            // calls a different WithClear method, so each command is tied to exactly one flag.
            FillProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.Fill))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearFill(v))
            };

            // Same wiring as Fill; the getter read here and the WithClear method called below must
            // name the same flag, or the box would show one setting and change another.
            HorizontalAlignmentProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.HorizontalAlignment))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearHorizontalAlignment(v))
            };

            VerticalAlignmentProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.VerticalAlignment))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearVerticalAlignment(v))
            };

            FontFaceProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.FontFace))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearFontFace(v))
            };

            FontSizeProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.FontSize))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearFontSize(v))
            };

            ForegroundColorProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.ForegroundColor))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearForegroundColor(v))
            };

            FontWeightProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.FontWeight))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearFontWeight(v))
            };

            FontStyleProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.FontStyle))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearFontStyle(v))
            };

            UnderlineProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.Underline))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearUnderline(v))
            };

            StrikethroughProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.Strikethrough))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearStrikethrough(v))
            };

            BorderColorProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.BorderColor))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearBorderColor(v))
            };

            BorderThicknessProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.BorderThickness))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearBorderThickness(v))
            };

            BorderStyleProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.BorderStyle))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearBorderStyle(v))
            };

            NumberFormatProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.NumberFormat))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearNumberFormat(v))
            };

            DateFormatProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.DateFormat))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearDateFormat(v))
            };

            MarginProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.Margin))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearMargin(v))
            };

            // Size is the last of the seventeen editors; the properties below and the
            // UpdateFromModifier body list the same seventeen flags.
            SizeProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.Size))
            {
                SetValueCommand = this.ChangeCommand<bool>((m, v) => m.WithClearSize(v))
            };
        }

        #region Property Edits

        /// <summary>
        /// Get-only, so each editor is assigned once in the constructor and never replaced; the
        /// view can bind to these objects for the whole life of this view model. They are listed
        /// alphabetically, unlike the construction order, which has no effect.
        /// </summary>
        public DefaultPropertyEditVM<bool> BorderColorProperty { get; }
        public DefaultPropertyEditVM<bool> BorderStyleProperty { get; }
        public DefaultPropertyEditVM<bool> BorderThicknessProperty { get; }
        public DefaultPropertyEditVM<bool> DateFormatProperty { get; }
        public DefaultPropertyEditVM<bool> FillProperty { get; }
        public DefaultPropertyEditVM<bool> FontFaceProperty { get; }
        public DefaultPropertyEditVM<bool> FontSizeProperty { get; }
        public DefaultPropertyEditVM<bool> FontStyleProperty { get; }
        public DefaultPropertyEditVM<bool> FontWeightProperty { get; }
        public DefaultPropertyEditVM<bool> ForegroundColorProperty { get; }
        public DefaultPropertyEditVM<bool> HorizontalAlignmentProperty { get; }
        public DefaultPropertyEditVM<bool> MarginProperty { get; }
        public DefaultPropertyEditVM<bool> NumberFormatProperty { get; }
        public DefaultPropertyEditVM<bool> SizeProperty { get; }
        public DefaultPropertyEditVM<bool> StrikethroughProperty { get; }
        public DefaultPropertyEditVM<bool> UnderlineProperty { get; }
        public DefaultPropertyEditVM<bool> VerticalAlignmentProperty { get; }

        #endregion

        /// <summary>
        /// Runs when the base class supplies a modifier; it updates values inside the existing
        /// editors instead of building new ones, which the get-only properties would not allow
        /// anyway.
        /// </summary>
        protected override void UpdateFromModifier(ClearModifier modifier, IModifierResult modifierResult)
        {
            // Statement order here does not matter, since every line reads a different flag and
            // writes a different editor.
            FillProperty.UpdateValue(modifier.Fill);
            HorizontalAlignmentProperty.UpdateValue(modifier.HorizontalAlignment);
            VerticalAlignmentProperty.UpdateValue(modifier.VerticalAlignment);
            FontFaceProperty.UpdateValue(modifier.FontFace);
            FontSizeProperty.UpdateValue(modifier.FontSize);
            ForegroundColorProperty.UpdateValue(modifier.ForegroundColor);
            FontWeightProperty.UpdateValue(modifier.FontWeight);
            FontStyleProperty.UpdateValue(modifier.FontStyle);
            UnderlineProperty.UpdateValue(modifier.Underline);
            StrikethroughProperty.UpdateValue(modifier.Strikethrough);
            BorderColorProperty.UpdateValue(modifier.BorderColor);
            BorderThicknessProperty.UpdateValue(modifier.BorderThickness);
            BorderStyleProperty.UpdateValue(modifier.BorderStyle);
            NumberFormatProperty.UpdateValue(modifier.NumberFormat);
            DateFormatProperty.UpdateValue(modifier.DateFormat);
            MarginProperty.UpdateValue(modifier.Margin);
            // A new flag must be added in three places, the property, the constructor and this
            // method; if this line were left out, its box would keep the value from construction
            // time.
            SizeProperty.UpdateValue(modifier.Size);
        }
    }
}
