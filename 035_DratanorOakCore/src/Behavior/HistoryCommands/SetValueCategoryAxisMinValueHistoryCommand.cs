/*
 * Read-only request to set the minimum of a value-category axis on one chart page object. The
 * value pairs a double with an AxisValueMode, and a null value throws ArgumentNullException.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetValueCategoryAxisMinValueHistoryCommand
    {
        public SetValueCategoryAxisMinValueHistoryCommand(PageObjectKey pageObjectKey, ModableValue<double, AxisValueMode> value)
        {
            PageObjectKey = pageObjectKey;
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public PageObjectKey PageObjectKey { get; }
        public ModableValue<double, AxisValueMode> Value { get; }
    }
}
