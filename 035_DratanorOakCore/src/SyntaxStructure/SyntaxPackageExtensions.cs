/*
 * Extension overloads that turn a raw value plus an origin into a traceable PropertyValue and
 * store it through the unvalidated SetProperty of ISyntaxPackage; the first overload uses
 * PropertyOrigin.Default as the origin.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public static class SyntaxPackageExtensions
{
    public static ISyntaxPackage SetProperty<TProperty, TValue>(this ISyntaxPackage package, TValue value, ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        return SetProperty<TProperty, TValue>(package, value, selector, PropertyOrigin.Default);
    }

    public static ISyntaxPackage SetProperty<TProperty, TValue>(this ISyntaxPackage package, TValue value, ISyntaxNodeSelector selector, PropertyOrigin origin)
        where TProperty : ISyntaxProperty<TValue>
    {
        if (package == null)
            throw new ArgumentNullException(nameof(package));

        var propertyValue = new PropertyValue<TValue>(
            new TraceableValue<TValue>(
                value,
                origin: origin));

		return package.SetProperty<TProperty, TValue>(propertyValue, selector);
    }

    /// <summary>
    /// Casts the interface result back to the caller's package type, which succeeds only when the
    /// package's SetProperty returns that same concrete type. When TSyntaxPackage is a struct, the
    /// null check can never fire.
    /// </summary>
    public static TSyntaxPackage SetProperty<TSyntaxPackage, TProperty, TValue>(this TSyntaxPackage package, TValue value, ISyntaxNodeSelector selector, PropertyOrigin origin)
        where TSyntaxPackage : ISyntaxPackage
        where TProperty : ISyntaxProperty<TValue>
    {
        if (package == null)
            throw new ArgumentNullException(nameof(package));

        var propertyValue = new PropertyValue<TValue>(
            new TraceableValue<TValue>(
                value,
                origin: origin));

        return (TSyntaxPackage)package.SetProperty<TProperty, TValue>(propertyValue, selector);
	}
}
