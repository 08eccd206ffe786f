/*
 * Toolbox editor for a Gantt object exposing color scheme, typeface and font size property view
 * models.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public interface IGanttObjectToolboxEditorVM : IInjectableViewModel, IViewable
    {
        /// <summary>
        /// Takes the same four arguments as the chart object toolbox editor's Set.
        /// </summary>
        void Set(PageObjectKey pageObjectKey, IColorSchemeResolver colorSchemeResolver, IColorSwatchSource colorSource, IFontFamilySource fontFamilySource);

        ColorSchemeSelectorVM ColorSchemeProperty { get; }
        ToolboxTypefaceEditVM FontProperty { get; }
        IToolboxFontSizePropertyVM FontSizeProperty { get; }
    }
}
