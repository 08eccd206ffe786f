namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A query whose handler answers with a <typeparamref name="TResult"/>.
    /// </summary>
    public interface IQuery<TResult>
    {
    }
}
