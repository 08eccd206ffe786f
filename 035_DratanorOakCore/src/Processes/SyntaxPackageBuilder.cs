/*
 * Gathers the parts of a syntax package (root node, properties, calculations, notifications and
 * ambient context) and then assembles them into a SyntaxPackage. Each mutating method replaces a
 * field with the value returned by that collection's own method rather than changing it in place,
 * so the accessor properties always show the latest state. PushRootNode must run before ToPackage,
 * which rejects a missing root.
 */
using System;
using System.Text.Json;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Processes;

public sealed class SyntaxPackageBuilder
{
    /// <summary>
    /// Every field except _root gets a starting value in the constructor, which is why the
    /// accessors and ToPackage use the null-forgiving operator on them.
    /// </summary>
    SyntaxAmbientContext? _ambientContext;
    SyntaxNode? _root;
    ISyntaxPropertyCollection? _properties;
    SyntaxCalculationCollection? _calculations;
    PageObjectModifierNotificationCollection? _notifications;

    public SyntaxPackageBuilder()
    {
        _ambientContext = SyntaxAmbientContext.Empty;
        _properties = SyntaxPropertyCollection.EmptyDefault;
        _calculations = SyntaxCalculationCollection.Empty;
        _notifications = PageObjectModifierNotificationCollection.Empty;
    }

    /// <summary>
    /// The object initializer runs after the parameterless constructor, so only the ambient context
    /// is replaced and the other fields keep their empty defaults.
    /// </summary>
    public static SyntaxPackageBuilder StartFrom(SyntaxAmbientContext ambientContext)
        => new() { _ambientContext = ambientContext };

    public static SyntaxPackageBuilder StartFrom(ISyntaxPropertyCollection properties)
        => new() { _properties = properties };

    public ISyntaxAmbientContext AmbientContext => _ambientContext!;
    public ISyntaxCalculationCollection Calculations => _calculations!;
    public ISyntaxPropertyCollection Properties => _properties!;
    public IPageObjectNotificationCollection Notifications => _notifications!;

    public ISyntaxPackage ToPackage()
    {
        // _root is the only field that starts out null, so calling this before PushRootNode throws
        // InvalidOperationException.
        if (_root == null)
        {
            throw new InvalidOperationException("Root node must be set before creating a syntax package.");
        }

        return new SyntaxPackage(
            new SyntaxTree(_root),
            _properties!,
            _calculations!,
            _notifications!,
            _ambientContext!);
    }

    public void AddToAmbientContext<TKey, TResult>(ISyntaxExternalReferenceResolver<TKey, TResult> resolver)
    {
        _ambientContext = _ambientContext!.Add(resolver);
    }

    public void SetProperty<TProperty, TValue>(
        ISyntaxPropertyValueBase<TValue> value,
        ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        _properties = _properties!.SetProperty<TProperty, TValue>(value, selector);
    }

    public void SetProperty<TProperty, TValue>(
        TValue value,
        ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        // A plain value set without an explicit origin is recorded as PropertyOrigin.Default.
        this.SetProperty<TProperty, TValue>(value, selector, PropertyOrigin.Default);
    }

    public void SetProperty<TProperty, TValue>(
        TValue value,
        ISyntaxNodeSelector selector,
        PropertyOrigin origin)
        where TProperty : ISyntaxProperty<TValue>
    {
        // The raw value is wrapped in a TraceableValue that carries its origin, and then handed
        // with the selector to the overload that takes an ISyntaxPropertyValueBase.
        var propertyValue = new PropertyValue<TValue>(new TraceableValue<TValue>(value, origin));
        this.SetProperty<TProperty, TValue>(propertyValue, selector);
    }

    public void PushRootNode(SyntaxNode rootNode)
    {
        // A second call replaces the earlier root, and only the last root pushed reaches the
        // package.
        _root = rootNode;
    }

    public SyntaxNode GetRootNode()
    {
        // Returns null when no root has been pushed, even though the return type is non-nullable.
        return _root!;
    }

    public void ReportNotification(IPageObjectNotification notification)
    {
        _notifications = _notifications!.ReportNotification(notification);
    }

    public void SetNumberRunCache(INumberRunCache numberRunCache)
    {
        _ambientContext = _ambientContext!.WithNumberRunCachingService(numberRunCache);
    }
}
