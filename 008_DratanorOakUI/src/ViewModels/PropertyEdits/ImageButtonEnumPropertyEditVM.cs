using Dratanor.Dynamic.Settings;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// A non-generic class to document that this is for enum types (since we are using generics in the derived type).
    /// </summary>
    public abstract class ImageButtonEnumPropertyEditVM : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageButtonEnumPropertyEditVM"/> class.
        /// </summary>
        protected ImageButtonEnumPropertyEditVM()
        {
        }
    }

    /// <remarks>
    /// This class is to be used with Enum types only.
    /// </remarks>
    public sealed class ImageButtonEnumPropertyEditVM<TOption> : ImageButtonEnumPropertyEditVM, IPropertyEditVM<TOption>
    {
        /// <summary>
        /// All option state lives in this wrapped select editor; this class only adds an icon and
        /// forwards members to it.
        /// </summary>
        private readonly SelectPropertyEditVM<TOption> _decoratedVM;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageButtonEnumPropertyEditVM{TOption}"/> class.
        /// </summary>
        public ImageButtonEnumPropertyEditVM(TOption selectedOption, IEnumerable<OptionVM<TOption>> options, AbstractIcons icon)
        {
            Icon = icon;
            // The inner editor's command forwards to this instance's SetValueCommand at execution
            // time, so a command assigned after construction still receives selections.
            _decoratedVM = new SelectPropertyEditVM<TOption>(selectedOption, options)
            {
                SetValueCommand = new RelayCommand<TOption>(x => SetValueCommand?.Execute(x))
            };
        }

        public AbstractIcons Icon { get; }

        public IEnumerable<OptionVM<TOption>> Options => _decoratedVM.Options;

        public SettingMode SelectedMode => _decoratedVM.SelectedMode;


        public OptionVM<TOption> SelectedOption
        {
            get { return _decoratedVM.SelectedOption; }
            set { _decoratedVM.SelectedOption = value; }
        }

        public ICommand SetValueCommand { get; set; }

        public void UpdateValue(TOption value)
        {
            _decoratedVM.UpdateValue(value);
        }

        /// <summary>
        /// Passes nullable struct values through unchanged; how null is handled is left to the
        /// inner editor.
        /// </summary>
        public void UpdateValue<T>(T? value) where T : struct
        {
            _decoratedVM.UpdateValue<T>(value);
        }
    }
}
