/*
 * Matches nodes whose data, resolved through the ambient context, is a single inline of type TRun;
 * nodes with no data are rejected.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Dratanor.Data.Infrastructure;


using SyntaxStructure.Annotations;

public sealed class SingleRunSelector<TRun> : ISyntaxNodeSelector
        where TRun : class, IInline
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (DataPointer.GetData(path, ambientContext) is not { } data)
        {
            return false;
        }

        return data.IsSingleInline<TRun>(out _);
    }
}
