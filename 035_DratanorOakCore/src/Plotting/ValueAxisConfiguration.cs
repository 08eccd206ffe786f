/*
 * Immutable description of a value axis: its min, max and major values, clipping, type, key,
 * overflow flag, axis breaks and synchronization. Create builds an all-automatic axis for a key.
 * FromValueAxisSettings copies a ValueAxisSettings, corrects an inverted manual range, zeroes the
 * major step for hidden legacy axes, and converts the axis breaks. The constructor stores its
 * arguments unchecked, so these adjustments happen only on the FromValueAxisSettings path.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;

namespace Dratanor.Oak.Core.Plotting
{
    public sealed class ValueAxisConfiguration
    {
        /// <summary>
        /// Min and max carry 0 in Automatic mode, the major value is automatic, and there are no
        /// axis breaks. Only the key and the axis type vary.
        /// </summary>
        public static ValueAxisConfiguration Create(ValueAxisKey valueAxisKey, AxisType axisType = AxisType.Normal)
            => new
            (
                minValue: ModableValue.Create(0d, AxisValueMode.Automatic),
                maxValue: ModableValue.Create(0d, AxisValueMode.Automatic),
                majorValue: ModableDouble.Automatic,
                clipping: ClippingVisibility.MarkersAndGuidlines,
                axisType: axisType,
                clippingSettings: ClippingAxisSettings.Default,
                valueAxisKey: valueAxisKey,
                allowOverflow: false,
                axisBreaks: ImmutableArray<ModableAxisBreak>.Empty,
                axisSynchronization: AxisSynchronization.SyncResolutionAndSettings
            );

        public static ValueAxisConfiguration FromValueAxisSettings(ValueAxisSettings valueAxisSettings,
            AxisType axisType = AxisType.Normal, bool legacy = false)
        {
            var min = valueAxisSettings.MinValue;
            var max = valueAxisSettings.MaxValue;
            
            // This applies only when both bounds are manual. For example, min 10 and max 5 become
            // min 10 and max 10, and a max that is merely close to min is also set equal to it, so
            // a manual range never runs backwards.
            if (min.Mode == AxisValueMode.Manual && max.Mode == AxisValueMode.Manual && min.Value.IsGreaterThanOrCloseTo(max.Value))
            {
                max = ModableValue<double, AxisValueMode>.Create(min.Value, AxisValueMode.Manual);
            }
            
            var majorValue = ModableDouble.FromModableValue(valueAxisSettings.MajorValue);
            
            // For legacy input with the axis hidden, the major value becomes a manual 0 regardless
            // of the settings' own major value.
            if (legacy && !valueAxisSettings.ShowAxis)
            {
                majorValue = ModableDouble.Manual(0d);
            }

            // An empty break list maps to the shared empty array. Otherwise each break is
            // converted with ModableAxisBreak.From, keeping its order.
            var axisBreaks = valueAxisSettings.AxisBreakSetting.AxisBreaks.IsEmpty
                ? ImmutableArray<ModableAxisBreak>.Empty :
                valueAxisSettings.AxisBreakSetting.AxisBreaks.Select(ModableAxisBreak.From).ToImmutableArray();

            return new
            (
                minValue: min,
                maxValue: max,
                majorValue: majorValue,
                clipping: valueAxisSettings.Clipping,
                axisType: axisType,
                clippingSettings: valueAxisSettings.ClippingSettings,
                valueAxisKey: valueAxisSettings.Key,
                allowOverflow: valueAxisSettings.AllowOverflow,
                axisBreaks: axisBreaks,
                axisSynchronization: valueAxisSettings.AxisSynchronization
            );
        }

        /// <summary>
        /// axisSynchronization defaults to SyncResolutionAndSettings, the same value that Create
        /// passes explicitly.
        /// </summary>
        public ValueAxisConfiguration(ModableValue<double, AxisValueMode> minValue,
            ModableValue<double, AxisValueMode> maxValue, ModableDouble majorValue, ClippingVisibility clipping,
            AxisType axisType, ClippingAxisSettings clippingSettings, ValueAxisKey valueAxisKey, bool allowOverflow,
            ImmutableArray<ModableAxisBreak> axisBreaks,
            AxisSynchronization axisSynchronization = AxisSynchronization.SyncResolutionAndSettings)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            MajorValue = majorValue;
            Clipping = clipping;
            AxisType = axisType;
            ClippingSettings = clippingSettings;
            ValueAxisKey = valueAxisKey;
            AllowOverflow = allowOverflow;
            AxisBreaks = axisBreaks;
            AxisSynchronization = axisSynchronization;
        }

        public bool AllowOverflow { get; }

        public ImmutableArray<ModableAxisBreak> AxisBreaks { get; }

        public AxisSynchronization AxisSynchronization { get; }

        public AxisType AxisType { get; }

        public ClippingVisibility Clipping { get; }

        public ClippingAxisSettings ClippingSettings { get; }

        public ModableDouble MajorValue { get; }

        public ModableValue<double, AxisValueMode> MaxValue { get; }

        public ModableValue<double, AxisValueMode> MinValue { get; }

        public ValueAxisKey ValueAxisKey { get; }
    }
}
