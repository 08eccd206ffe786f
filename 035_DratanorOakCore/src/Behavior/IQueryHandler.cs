/*
 * Handles a query; the IQuery<TResult> constraint makes the query type fix the result type.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IQueryHandler<TQuery, TResult>
        where TQuery : IQuery<TResult>
    {
        TResult Handle(TQuery query);
    }
}
