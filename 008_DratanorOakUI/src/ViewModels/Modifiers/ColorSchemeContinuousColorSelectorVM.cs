/*
 * Wraps a ColorSchemeSelectorVM around the color-scheme pointer of a continuous fill. The
 * constructor builds the selector once, passing the pipeline, resolver, converter and callback
 * straight through. UpdateFromSource later points that same selector at another fill's pointer.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class ColorSchemeContinuousColorSelectorVM : ViewModelBase
    {
        public ColorSchemeContinuousColorSelectorVM(ColorSchemeContinuousFillColor fill, IProjectPipeline projectPipeline, IColorSchemeResolver resolver, IColorPointerConverter converter, DiscreteBrushRowPreference singleRow, Action<IColorSchemePointer> applyColorSchemeColor)
        {
            // The fill is read for its Pointer at once, so a null fill stops here with an
            // ArgumentNullException.
            if (fill == null)
                throw new ArgumentNullException(nameof(fill));

            ColorSchemeSelector = new ColorSchemeSelectorVM(fill.Pointer, projectPipeline, resolver, converter, DiscreteBrushRowPreference.SingleRow, applyColorSchemeColor);
        }

        public ColorSchemeSelectorVM ColorSchemeSelector { get; }

        /// <summary>
        /// Keeps the existing selector and forwards only the new pointer, so bindings to
        /// ColorSchemeSelector remain valid; a null source is rejected first.
        /// </summary>
        internal void UpdateFromSource(ColorSchemeContinuousFillColor source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            ColorSchemeSelector.UpdateFromSource(source.Pointer);
        }
    }
}
