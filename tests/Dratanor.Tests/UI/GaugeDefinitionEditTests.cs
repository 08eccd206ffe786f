using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Theming.Colors;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.Modifiers;
using Dratanor.Tests.PowerPoint;
using Xunit;

namespace Dratanor.Tests.UI;

/// <summary>
/// The gauge modifier's definition editor, as the gauge definition factory gives it for a donut
/// gauge (the gauge the modifier suggestions and the interchange importer make).
/// </summary>
public class GaugeDefinitionEditTests
{
    [Fact]
    public void A_donut_gauges_sweep_preset_picked_sends_the_definition_with_its_sweep_centred_on_the_top()
    {
        var factory = new GaugeDefinitionViewModelFactory(FakeHost.Create<IFontRepository>());
        // The swatches as the colour swatch source factory gives them for a page with the default colours.
        var swatches = new StructuredColorCollectionSource(new PowerPointStandardColorCollection(),
            PowerPointThemeColorCollection.Create(PageSettingsMigrator.CreateDefaultPageColors(), new ThemeColorVariationGenerator()),
            new RecentColorCollection(), new PowerPointGruntColorCollection());
        var editor = (DonutGaugeDefinitionVM)factory.CreateViewModel(DonutGaugeDefinition.Create(), swatches, FakeHost.Create<IFontFamilySource>());
        var sent = new List<IGaugeDefinition>();
        editor.SetValueCommand = new RelayCommand<IGaugeDefinition>(sent.Add);

        editor.SweepAngleModeProperty.SetValueCommand.Execute(DonutGaugeDefinitionVM.SweepAngleMode.A270);

        var donut = Assert.IsType<DonutGaugeDefinition>(Assert.Single(sent));
        Assert.Equal((270d, -135d), (donut.SweepAngle, donut.StartAngle));
    }
}
