/*
 * Builds the dropdown items for enum editors by pairing an enum value with its description text.
 */
using System;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Used to provide a consistent structure for <see cref="EnumPropertyEditVM{T}"/>
    /// </summary>
    public abstract class EnumPropertyEditVM :
            ViewModelBase
    {
        public static EnumPropertyEditVM<TOption>.ItemVM CreateOption<TOption>(TOption value)
                where TOption : struct, IComparable
        {
            // The struct and IComparable constraints do not guarantee an enum, so it is checked at
            // runtime. A missing description becomes an empty label.
            if (value is not Enum valueObject)
            {
                throw new ArgumentException("Value needs to be Enum");
            }

            return new EnumPropertyEditVM<TOption>.ItemVM(value, valueObject.GetDescription() ?? string.Empty);
        }
    }
}
