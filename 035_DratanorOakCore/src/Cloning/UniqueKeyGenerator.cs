/*
 * Adapts a delegate into a key generator: each GetNext call runs the delegate once, so uniqueness
 * rests entirely on what the delegate returns.
 */
namespace Dratanor.Oak.Core.Cloning;

public static class UniqueKeyGenerator
{
    /// <summary>
    /// Lets T be inferred from the delegate.
    /// </summary>
    public static UniqueKeyGenerator<T> Create<T>(Func<T> generator)
    {
        return new UniqueKeyGenerator<T>(generator);
    }
}

public sealed class UniqueKeyGenerator<T> : IUniqueKeyGenerator<T>
{
    private readonly Func<T> _generator;

    public UniqueKeyGenerator(Func<T> generator)
    {
        _generator = generator;
    }
    
    public T GetNext()
    {
        return _generator.Invoke();
    }
}
