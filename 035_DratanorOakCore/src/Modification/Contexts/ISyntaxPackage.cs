/*
 * Declares a set of operations on a syntax tree: clearing children, injecting nodes, setting
 * calculations, properties and notifications, and applying transformers. Each operation that takes
 * an ISyntaxNodeSelector uses it to pick the target nodes, and each returns an ISyntaxPackage, so
 * calls chain until ToResult produces an ISyntaxPackageResult.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPackage
{
    int StackIndex { get; }

    ISyntaxPackage BumpStackIndex(int increment = 1);

    ISyntaxPackage ClearChildren(ISyntaxNodeSelector selector);

    ISyntaxPackage InjectNode(ISyntaxNode node, ISyntaxNodeSelector selector, InjectionMode mode);

    ISyntaxPackage SetCalculation<TResult>(ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector);

    ISyntaxPackage SetNotification(IPageObjectNotification notification);

    /// <summary>
    /// Unlike the overload below, this one takes a validation value and a notification trace.
    /// </summary>
    ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValidationValue<TValue> value, ISyntaxNodeSelector selector, INotificationTrace notificationTrace) where TProperty : ISyntaxProperty<TValue>;

    ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> value, ISyntaxNodeSelector selector) where TProperty : ISyntaxProperty<TValue>;

    ISyntaxPackageResult ToResult();

    ISyntaxPackage Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector);
}
