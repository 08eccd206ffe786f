using System.Collections.Immutable;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;
using Xunit;

namespace Dratanor.Tests.UI;

/// <summary>
/// The chart toolbox's number format buttons change the chart's labels through the command container as the output
/// adapter joins it.
/// </summary>
public sealed class ChartToolboxNumberFormatTests
{
    private static int TotalLabelDecimals(ChartToolboxCommandTests.Session session, PageObjectKey key)
    {
        var package = session.Inspector.FindPageObjectResult<ChartObjectResult>(key)!.Package;
        var label = package.FindBySelector(new AllTotalLabelsCustomizationTarget().GetSelector()).First();
        var format = (ProxyNumberFormat)package.ResolveValue<INumberFormat, NumberFormatProperty>(label);
        return ((CompositeNumberFormat)format.NumberFormat).PositiveFormat.GetDecimals();
    }

    [Fact]
    public void The_decimals_buttons_show_one_decimal_more_or_less_on_the_charts_labels()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new ChartToolboxCommandTests.Session(key);
        // The stacked chart shows no labels until its totals are turned on.
        new BarTotalLabelsToggleVM(session.Plot(key), key, session.Commands).State = true;
        // The targets the chart toolbox gives its number format controls.
        var decimals = new ToolboxNumberFormatDecimalEditVM(key, session.Plot(key), session.Commands, session.Inspector,
            ImmutableArray.Create<IStaticCustomizationTarget>(new AllSeriesLabelCustomizationTarget(), new AllTotalLabelsCustomizationTarget()));
        var before = TotalLabelDecimals(session, key);

        decimals.IncreaseDecimalsCommand.Execute(null);
        decimals.IncreaseDecimalsCommand.Execute(null);

        // Each click counts from the labels as laid out then; one history step a click, after the totals' one.
        Assert.Equal(before + 2, TotalLabelDecimals(session, key));
        Assert.Equal(3, session.History.CurrentCount);

        decimals.DecreaseDecimalsCommand.Execute(null);
        Assert.Equal(before + 1, TotalLabelDecimals(session, key));
    }

    [Fact]
    public void The_percent_button_clicked_while_the_chart_shows_no_labels_formats_the_labels_it_shows_next()
    {
        var key = PageObjectKey.CreateUnique();
        using var session = new ChartToolboxCommandTests.Session(key);
        // The button over the source and a context of its own, as the chart toolbox's number format controls set it.
        var percent = new PercentNumberFormatToggleButtonVM();
        percent.Set(new ChartToolboxNumberFormatValueSource(key, session.Plot(key), session.Commands, session.Inspector,
            ImmutableArray.Create<IStaticCustomizationTarget>(new AllSeriesLabelCustomizationTarget(), new AllTotalLabelsCustomizationTarget())),
            new ToolboxNumberFormatContext());
        Assert.False(percent.IsChecked);

        percent.IsChecked = true;
        new BarTotalLabelsToggleVM(session.Plot(key), key, session.Commands).State = true;

        // One history step for the format, one for the totals, which show in percent.
        Assert.Equal(2, session.History.CurrentCount);
        Assert.True(percent.IsChecked);
    }
}
