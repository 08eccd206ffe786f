/*
 * Declares one Update operation taking a plot definition and a value source item.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using Dratanor.Oak.Core.Chart;
    using Dratanor.Oak.Core.Modification;

    public interface ISwitchSeriesTypeProperty
    {
        void Update(IPlotDefinition plotDefinition, ValueSourceItem item);
    }
}
