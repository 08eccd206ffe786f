/*
 * Builds two child editors for a category axis: a gridline toggle, and a point-distribution picker
 * offering Manual and Automatic modes. Each child edit is turned into a whole new settings object
 * derived from the stored _categoryAxisSettings and sent through SetValueCommand. UpdateValue
 * accepts only the concrete CategoryAxisSettings type. It refreshes both children and then
 * replaces the stored settings that later edits build on.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Plotting;
using System;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class CategoryAxisPropertyEditVM 
        : ViewModelBase, IPropertyEditVM<ICategoryAxisSettings>
    {
        private CategoryAxisSettings _categoryAxisSettings;
        public CategoryAxisPropertyEditVM(CategoryAxisSettings categoryAxisSettings)
        {
            _categoryAxisSettings = categoryAxisSettings 
                ?? throw new ArgumentNullException(nameof(categoryAxisSettings));

            var showGridlinesVM = new BoolPropertyEditVM(categoryAxisSettings.GridLines.ShowGridlines);

            ShowGridlinesProperty = new DefaultPropertyEditVM<bool>(showGridlinesVM)
            {
                SetValueCommand = new RelayCommand<bool>(x =>
                {
                    // The new settings derive from the stored object at the moment of the edit. If
                    // the owner has not applied an earlier edit through UpdateValue, this send is
                    // based on the old settings and leaves that earlier edit out.
                    SetValueCommand?.Execute(_categoryAxisSettings.WithGridLines(
                        _categoryAxisSettings.GridLines.WithShowGridLines(x)));
                })
            };

            var pdVM = new EnumPropertyEditVM<PointDistribution>(
                categoryAxisSettings.PointDistribution.Value);

            // The order of the mode arguments is the order in which they are offered, with Manual
            // first.
            PointDistributionProperty = new PropertyModeEditVM<PointDistribution>(
                categoryAxisSettings.PointDistribution, 
                pdVM, 
                SettingMode.Manual, 
                SettingMode.Automatic
                )
            {
                SetValueCommand = new RelayCommand<ModableValue<PointDistribution>>(x =>
                {
                    SetValueCommand?.Execute(_categoryAxisSettings.WithPointDistribution(x));
                })
            };

            var availablePointDistributions = _categoryAxisSettings.AvailablePointDistributions;
            // x & (x - 1) clears the lowest set bit, so the result is nonzero only when two or
            // more bits are set. For example, 0b0100 gives 0b0100 & 0b0011 = 0, which hides the
            // picker. A value of 0b0110 gives 0b0110 & 0b0101 = 0b0100, which shows it. Zero also
            // hides it. The flag is computed only here and is not recomputed in UpdateValue.
            PointDistributionVisible =
                (availablePointDistributions & (availablePointDistributions - 1)) != 0;
        }

        public PropertyModeEditVM<PointDistribution> PointDistributionProperty { get; }

        public bool PointDistributionVisible { get; private set; }

        public ICommand SetValueCommand { get; set; }
        public DefaultPropertyEditVM<bool> ShowGridlinesProperty { get; }

        public void UpdateValue(ICategoryAxisSettings value)
        {
            // A null value or any other ICategoryAxisSettings implementation fails this pattern
            // and throws.
            if (!(value is CategoryAxisSettings categoryAxis))
            {
                throw new NotSupportedException();
            }
            ShowGridlinesProperty.UpdateValue(categoryAxis.GridLines.ShowGridlines);
            PointDistributionProperty.UpdateValue(categoryAxis.PointDistribution);
            // Stored last, after both children are refreshed, and without sending through
            // SetValueCommand.
            _categoryAxisSettings = categoryAxis;
        }
    }
}
