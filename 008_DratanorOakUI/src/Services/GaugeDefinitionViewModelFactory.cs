/*
 * Chooses the gauge definition editor by the definition's runtime type. Pie gauges get the colour
 * source alone. Donut gauges also get the font repository held since construction and the font
 * family source passed with each call.
 */
using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.ViewModels.Modifiers;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Creates the editor of a gauge definition, chosen by its type.
    /// </summary>
    public sealed class GaugeDefinitionViewModelFactory : IGaugeDefinitionViewModelFactory
    {
        private readonly IFontRepository _fontRepository;

        public GaugeDefinitionViewModelFactory(IFontRepository fontRepository)
        {
            _fontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
        }

        public IPropertyEditVM<IGaugeDefinition> CreateViewModel(IGaugeDefinition gaugeDefinition, IColorSwatchSource colorSource, IFontFamilySource fontFamilySource)
        {
            switch (gaugeDefinition)
            {
                case PieGaugeDefinition pieGaugeDefinition:
                    return new PieGaugeDefinitionVM(pieGaugeDefinition, colorSource);
                case DonutGaugeDefinition donutGaugeDefinition:
                    return new DonutGaugeDefinitionVM(donutGaugeDefinition, colorSource, _fontRepository, fontFamilySource);
                default:
                    // Unknown types and null throw NotSupportedException. For null, the
                    // null-conditional yields null and the message names the type as <null>.
                    throw new NotSupportedException($"No editor for gauge definitions of type [{gaugeDefinition?.GetType().Name ?? "<null>"}]");
            }
        }
    }
}
