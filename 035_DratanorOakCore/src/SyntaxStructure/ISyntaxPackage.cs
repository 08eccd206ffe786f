/*
 * A chainable builder over a syntax tree: each change returns an ISyntaxPackage for the next step,
 * whether it injects or clears nodes, sets properties, calculations or notifications, applies a
 * transformer, or bumps the stack index. Selectors pick the nodes each change touches. ToResult
 * turns the accumulated state into an ISyntaxPackageResult, and ISyntaxModifier.Apply composes by
 * passing the returned package on.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPackage
{
    int StackIndex { get; }

    ISyntaxPackage BumpStackIndex(int increment = 1);

    ISyntaxPackage ClearChildren(ISyntaxNodeSelector selector);

    ISyntaxAmbientContext GetContext();

    ISyntaxPackage InjectNode(SyntaxNode node, ISyntaxNodeSelector selector, InjectionMode mode);

    ISyntaxPackage InjectNodes(ReadOnlySpan<SyntaxNode> nodes, ISyntaxNodeSelector selector, InjectionMode mode);

    ISyntaxPackage SetCalculation<TResult>(
        ISyntaxGlobalCalculation<TResult> calculation,
        ISyntaxNodeSelector selector);

    ISyntaxPackage SetNotification(IPageObjectNotification notification);

    /// <summary>
    /// This overload takes a validation value and a notification trace, while the next takes a
    /// plain value; in both, TProperty names the property and must be an
    /// ISyntaxProperty&lt;TValue&gt;.
    /// </summary>
    ISyntaxPackage SetProperty<TProperty, TValue>(
        ISyntaxPropertyValidationValue<TValue> value,  
        ISyntaxNodeSelector selector,
        INotificationTrace notificationTrace) where TProperty : ISyntaxProperty<TValue>;

    ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> value, ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>;

    ISyntaxPackageResult ToResult();

    ISyntaxPackage Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector);
}
