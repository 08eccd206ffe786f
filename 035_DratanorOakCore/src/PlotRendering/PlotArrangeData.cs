using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Foundation.Collections;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Container class for plot arrange data (for the backend).
/// </summary>
/// <param name="ArrangeMap">The arrange map containing information about how to place the plots.</param>
/// <param name="Dictionary">The dictionary containing arrange data for plot controls indexed by key (the plot's <see cref="CombinedPlotKey"/>).</param>
public record PlotArrangeData(IPlotArrangeMap ArrangeMap, ImmutableDictionary<PlotArrangeData.CombinedPlotKey, IPlotControlArrangeData> Dictionary)
{
    /// <summary>
    /// Re-runs arranging of all plot controls from a fresh plot arrange map, and returns the combined plot arrange data.
    /// </summary>
    /// <param name="plotControls">The plot controls to arrange</param>
    /// <param name="matrixInfo">The matrix info provider to use for arranging</param>
    /// <returns>A new PlotArrangeData instance containing the combined plot arrange data</returns>
    public static PlotArrangeData ArrangePlots(IEnumerable<IPlotControl> plotControls,
        IMatrixInfoProvider matrixInfo)
    {
        IPlotArrangeMap arrangeMap = PlotArrangeMap.Empty;
        var builder = ImmutableDictionary.CreateBuilder<CombinedPlotKey, IPlotControlArrangeData>();
        foreach (var plotControl in plotControls)
        {
            // Each control arranges against the map left by the previous one, so the order of
            // plotControls changes the result.
            var newData = plotControl.Arrange(matrixInfo, arrangeMap);
            arrangeMap = newData.ArrangeMap;

            var key = CombinedPlotKey.Create(plotControl);
            
            // Add throws if two controls yield the same key, for example the same plot definition
            // on the same value axis.
            builder.Add(key, newData);
        }
        // With no controls this returns the empty map and an empty dictionary.
        return new PlotArrangeData(arrangeMap, builder.ToImmutableDictionary());
    }
    
    public static PlotArrangeData Create(IPlotControl control, IPlotControlArrangeData value)
    {
        var key = CombinedPlotKey.Create(control);

        var dictionary = ImmutableDictionary.Create<CombinedPlotKey, IPlotControlArrangeData>()
            .Add(key, value);

        return new PlotArrangeData(value.ArrangeMap, dictionary);
    }

    public IPlotControlArrangeData? GetPlotControlData(IPlotControl plotControl)
    {
        CombinedPlotKey key = CombinedPlotKey.Create(plotControl);

        // Returns null when the control was never arranged.
        return Dictionary.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>
    /// Also returns null when the stored data is not of type T.
    /// </summary>
    public T? GetPlotControlData<T>(IPlotControl plotControl) where T : class, IPlotControlArrangeData =>
        GetPlotControlData(plotControl) as T;

    /// <summary>
    /// The key used to combine plot data for a given ICategoricalPlot instance with the axis it belongs to.
    /// </summary>
    /// <param name="Key">The key for the combined plot data.</param>
    public readonly record struct CombinedPlotKey(int Key)
    {
        public static CombinedPlotKey Create(IPlotControl plotControl)
        {
            // Non-categorical plots always use the empty value axis key, so they are keyed by plot
            // definition alone.
            Modification.Modifiers.ValueAxisKey valueKey = Modification.Modifiers.ValueAxisKey.Empty;

            if (plotControl.Plot is ICategoricalPlot categoricalPlot)
            {
                valueKey = categoricalPlot.ValueAxisKey;
            }

            // The key is only a 32-bit hash of the plot definition key and value axis key, so two
            // different plots can collide; on a collision ArrangePlots throws and lookups may
            // return another plot's data.
            int key = HashCode.Combine(plotControl.Plot.PlotDefinitionKey, valueKey);

            return new CombinedPlotKey(key);
        }
    }
}
