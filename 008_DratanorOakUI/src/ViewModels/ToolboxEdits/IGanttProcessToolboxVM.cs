/*
 * Toolbox view model for a Gantt process exposing a label toggle and a fill color property.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;


namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public interface IGanttProcessToolboxVM : IInjectableViewModel, IViewable
    {     
        /// <summary>
        /// Unlike the Gantt object editor, takes a static customization target and only a color
        /// swatch source, with no scheme resolver or font family source.
        /// </summary>
        void Set(IStaticCustomizationTarget target, PageObjectKey pageObjectKey, IColorSwatchSource colorSource);

        GanttProcessLabelToggleVM LabelProperty { get; }
        ToolboxFillPropertyVM ColorProperty { get; }
    }
}
