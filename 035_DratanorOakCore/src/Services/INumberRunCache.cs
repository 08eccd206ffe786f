/*
 * Returns NumberRun values for a grand total, a category sum or one plot series. Each takes a node
 * path plus the ambient context, property collection and calculation results.
 * ISyntaxAmbientContext exposes an INumberRunCache, so resolvers reach these runs through the
 * context they already carry. The series variant also needs the PageObjectKey, and the category
 * variant a skipLine flag.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Services;

public interface INumberRunCache
{
    NumberRun GetGrandTotal(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations);

    NumberRun GetCategorySum(
        ISyntaxNodePath categoryPath,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations,
        bool skipLine);

    NumberRun GetSeriesNumberRun(
        SyntaxNodePath<IPlotSeriesAnnotation> seriesPath,
        PageObjectKey pageObjectKey,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations);
}
