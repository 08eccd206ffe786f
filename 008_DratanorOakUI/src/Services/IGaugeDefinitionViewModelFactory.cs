/*
 * Builds an editor view model for a gauge definition, handing it the color swatch source and font
 * family source it needs.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Services
{
    public interface IGaugeDefinitionViewModelFactory
    {
        IPropertyEditVM<IGaugeDefinition> CreateViewModel(IGaugeDefinition gaugeDefinition, IColorSwatchSource colorSource, IFontFamilySource fontFamilySource);
    }
}
