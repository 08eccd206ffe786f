/*
 * Plot queries keyed by a page object and a plot definition. FindInteractionPoints also narrows by
 * a syntax node path and a bounds Rect, and returns an immutable array. FindPlotInfo returns the
 * plot info once.
 */
using System;
using System.Collections.Immutable;
using System.Windows;
using Dratanor.Foundation.Algorithms;
using Dratanor.Library.Collections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using ImmutableDictionary = System.Collections.Immutable.ImmutableDictionary;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IPlotInspector
    {
        ImmutableArray<InteractionPoint> FindInteractionPoints(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, ISyntaxNodePath nodePath, Rect bounds);
        IPlotInspection.PlotInfo FindPlotInfo(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey);
        /// <summary>
        /// Uses the same key pair as FindPlotInfo, but delivers the plot info as an observable
        /// stream that callers subscribe to.
        /// </summary>
        IObservable<IPlotInspection.PlotInfo> ObservePlotInfo(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey);
    }
}
