/*
 * Wraps one value axis setting in a view model so that a plot's list of value axes can show it.
 */
using System;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.UI.ViewModels.ExtraServices
{
    /// <summary>
    /// One shown value axis setting of a plot.
    /// </summary>
    public sealed class ShowValueAxisSettingContainer : ViewModelBase
    {
        public ShowValueAxisSettingContainer(ValueAxisSettings valueAxisSettings)
        {
            // A null setting throws here, so ValueAxisSettings is never null once the object is
            // built.
            ValueAxisSettings = valueAxisSettings ?? throw new ArgumentNullException(nameof(valueAxisSettings));
        }

        public ValueAxisSettings ValueAxisSettings { get; }
    }
}
