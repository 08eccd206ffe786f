/*
 * Offers a fixed list of font sizes and passes a chosen size to a command that outside code
 * assigns. UpdateValue lets outside code show a size without running that command again.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class FontSizePropertyVM : ViewModelBase
    {
        private double? _selectedSize;

        public FontSizePropertyVM()
        {
            // GetFontSizes is an iterator, so each enumeration of Options runs it again from 8 to
            // 96.
            Options = GetFontSizes();
        }

        public IEnumerable<double> Options { get; }

        public double? SelectedSize
        {
            get => _selectedSize;
            set
            {
                // The command runs only when SetAndNotifyPropertyChanged returns true and the new
                // value is non-null, so clearing to null runs nothing.
                if (SetAndNotifyPropertyChanged(ref _selectedSize, value, nameof(SelectedSize)) && value != null)
                {
                    SetValueCommand?.Execute(_selectedSize.Value);
                }
            }
        }

        /// <summary>
        /// Until something is assigned here, the null-conditional call in SelectedSize skips
        /// running it.
        /// </summary>
        public ICommand SetValueCommand { get; set; }

        private IEnumerable<double> GetFontSizes()
        {
            yield return 8;
            yield return 9;
            yield return 10;
            yield return 10.5;
            yield return 11;
            yield return 12;
            yield return 14;
            yield return 16;
            yield return 18;
            yield return 20;
            yield return 24;
            yield return 28;
            yield return 32;
            yield return 36;
            yield return 40;
            yield return 44;
            yield return 48;
            yield return 54;
            yield return 60;
            yield return 66;
            yield return 72;
            yield return 80;
            yield return 88;
            yield return 96;
        }

        public void UpdateValue(double? value)
        {
            // Writing the field directly bypasses the setter, so SetValueCommand is not run and
            // only the change notification is raised.
            _selectedSize = value;
            OnPropertyChanged(nameof(SelectedSize));
        }
    }
}
