/*
 * Matches a node whose own annotation is a plot annotation whose kind is in a fixed array of plot
 * kinds. Instances are built only through the static factories, because the constructor is
 * private.
 */
using System.Linq;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public class PlotKindsSelector : ISyntaxNodeSelector
    {
        /// <summary>
        /// Preset set of four kinds: Mekko100, Stacked100AreaPlot, Stacked100Bar and
        /// Stacked100Column.
        /// </summary>
        public static PlotKindsSelector Create100()
        {
            return Create(
                PlotKind.Mekko100,
                PlotKind.Stacked100AreaPlot,
                PlotKind.Stacked100Bar,
                PlotKind.Stacked100Column);
        }

        /// <summary>
        /// The params array is stored as given. When no kinds are passed, Any finds nothing and
        /// every node is rejected.
        /// </summary>
        public static PlotKindsSelector Create(params PlotKind[] plotkinds)
        {
            return new PlotKindsSelector(plotkinds);
        }

        private PlotKindsSelector(PlotKind[] plotKinds)
        {
            _plotKinds = plotKinds;
        }

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var current = path.Current.Annotation;
            var plotSyntaxAnnotation = current as IPlotSyntaxAnnotation;

            if (plotSyntaxAnnotation == null)
            {
                return false;
            }

            // Each call scans the array linearly, so duplicate kinds change nothing. With the 100
            // preset, a Stacked100Bar plot matches on the third element.
            return _plotKinds.Any(x => x == plotSyntaxAnnotation.PlotKind);
        }

        #endregion ISyntaxNodeSelector
        #region Fields

        private readonly PlotKind[] _plotKinds;

        #endregion Fields
    }
}
