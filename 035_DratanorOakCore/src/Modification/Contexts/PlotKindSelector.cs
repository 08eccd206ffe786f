/*
 * Matches a node whose own annotation is a plot annotation of exactly the plot kind given at
 * construction. Other annotations are rejected, and so are nodes nested inside a plot.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public class PlotKindSelector : ISyntaxNodeSelector
    {
        #region Constructors
        public PlotKindSelector(PlotKind plotKind)
        {
            _plotKind = plotKind;
        }
        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!(path.Current.Annotation is IPlotSyntaxAnnotation plotAnnotation))
            {
                return false;
            }

            return plotAnnotation.PlotKind == _plotKind;
        }

        #endregion ISyntaxNodeSelector

        #region Fields

        /// <summary>
        /// Set once in the constructor and compared with == on each call to Accepts.
        /// </summary>
        private readonly PlotKind _plotKind;

        #endregion Fields
    }
}
