/*
 * Internal contracts for gathering chart data. An auxiliary collector takes syntax node paths with
 * their category results and then turns them into results against a plot definition result. A
 * per-category view exposes data points and converts to a Category. A plot builder takes nodes
 * grouped by plot vector bucket and produces a PlotBuilderResult.
 */
using System.Linq.Expressions;
using System.Collections.Generic;

using Dratanor.Oak.Core.Collections;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal interface IAuxiliaryHarvest
    {
        IAuxiliarySyntaxAnnotation Annotation { get; }
        /// <summary>
        /// Each call pairs one auxiliary node path with the category result it belongs to.
        /// </summary>
        void Add(ISyntaxNodePath auxiliarySyntaxNodePath, ICategoryInternalResult categoryResult);
        IEnumerable<AuxiliaryInternalResult> ToResults(IPlotDefinitionResult plotDefinitionResult);
    }

    internal interface ICategoryInternalResult
    {
        int CategoryIndex { get; }
        StructureDimensionKey CategoryKey { get; }
        ChartDataPointInternalResult[] DataPoints { get; }
        ISyntaxNodePath PlotGroupPath { get; }
        int VectorDimensionIndex { get; }

        Category ToCategory();
    }

    internal interface IPlotBuilder
    {
        IPlotSyntaxAnnotation PlotGroup { get; }

        /// <summary>
        /// Each chart node arrives with its vector bucket, and ToResult is called afterwards.
        /// </summary>
        void AddNode(PlotVectorBucket plotVectorBucket, ChartHarvestInternalResult chartNode);
        PlotBuilderResult ToResult();
    }
}
