/*
 * Splits a margin into four number editors, one per side, and joins them again on every edit. The
 * whole thickness is rebuilt from the editors' current values and wrapped as a manual value, so
 * any edit ends inheritance. UpdateValue works the other way, pushing an incoming margin and its
 * mode into the editors.
 */
using System;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits a modable margin side by side. Each edit sends the whole thickness, the other three
    /// sides taken from their editors, set manually.
    /// </summary>
    public sealed class MarginPropertyEditVM : ViewModelBase, IPropertyEditVM<ModableValue<Thickness>>
    {
        private ModableValue<Thickness> _value;

        public MarginPropertyEditVM(ModableValue<Thickness> value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
            LeftProperty = CreateSide(value.Value.Left);
            TopProperty = CreateSide(value.Value.Top);
            RightProperty = CreateSide(value.Value.Right);
            BottomProperty = CreateSide(value.Value.Bottom);
        }

        public NumberPropertyEditVM LeftProperty { get; }

        public NumberPropertyEditVM TopProperty { get; }

        public NumberPropertyEditVM RightProperty { get; }

        public NumberPropertyEditVM BottomProperty { get; }

        public SettingMode Mode => _value.Mode;

        public ICommand SetValueCommand { get; set; }

        /// <summary>
        /// Each side runs from 0 to 1000 in steps of 1 or 5. Its handler ignores the number it is
        /// given and reads all four editors instead.
        /// </summary>
        private NumberPropertyEditVM CreateSide(double value)
        {
            return new NumberPropertyEditVM(value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 0,
                MaxValue = 1000,
                SetValueCommand = new RelayCommand<double>(_ => OnSideChanged())
            };
        }

        private void OnSideChanged()
        {
            var thickness = new Thickness(LeftProperty.Value, TopProperty.Value, RightProperty.Value, BottomProperty.Value);
            // An edit always yields Manual: an inherited margin of 4 on every side becomes
            // Manual(10, 4, 4, 4) once Left is set to 10.
            _value = ModableValue.Manual(thickness);
            // Mode is derived from _value, so the view must be told that it changed.
            OnPropertyChanged(nameof(Mode));
            SetValueCommand?.Execute(_value);
        }

        public void UpdateValue(ModableValue<Thickness> value)
        {
            _value = value;
            LeftProperty.UpdateValue(value.Value.Left);
            TopProperty.UpdateValue(value.Value.Top);
            RightProperty.UpdateValue(value.Value.Right);
            BottomProperty.UpdateValue(value.Value.Bottom);
            OnPropertyChanged(nameof(Mode));
        }
    }
}
