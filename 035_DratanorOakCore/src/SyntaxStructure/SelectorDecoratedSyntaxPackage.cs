/*
 * Wraps another syntax package and narrows every selector-based edit by combining the caller's
 * selector with a stored selector through AllSelector. Each edit returns a new decorator around
 * the inner package's result, so the narrowing carries across chained calls. Edits without a
 * selector (stack bump, notification) pass straight through but are wrapped again. The wrapper
 * cannot produce a result: callers must call Peel to get the inner package before calling
 * ToResult.
 */
using System;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    /// <summary>
    /// Behaves as immutable: no method changes its fields, and every edit returns a new instance.
    /// </summary>
    public class SelectorDecoratedSyntaxPackage : ISyntaxPackage
    {
        private readonly ISyntaxPackage _package;
        private readonly ISyntaxNodeSelector _selector;

        public SelectorDecoratedSyntaxPackage(ISyntaxPackage package, ISyntaxNodeSelector selector)
        {
            _package = package;
            _selector = selector;
        }

        public int StackIndex => _package.StackIndex;

        public ISyntaxPackage BumpStackIndex(int increment = 1)
        {
            // No selector applies here, but the result is wrapped again so the later edits stay
            // narrowed.
            return new SelectorDecoratedSyntaxPackage(_package.BumpStackIndex(increment), _selector);
        }

        public ISyntaxPackage ClearChildren(ISyntaxNodeSelector selector)
        {
            // The stored selector comes first and the caller's selector second; every other
            // selector-based method below combines them in the same order.
            var s_selector = new AllSelector(_selector, selector);
            return new SelectorDecoratedSyntaxPackage(_package.ClearChildren(s_selector), _selector);
        }

        public ISyntaxAmbientContext GetContext()
        {
            return _package.GetContext();
        }

        public ISyntaxPackage InjectNode(SyntaxNode node, ISyntaxNodeSelector selector, InjectionMode mode)
        {
            var s_selector = new AllSelector(_selector, selector);
            return new SelectorDecoratedSyntaxPackage(_package.InjectNode(node, s_selector, mode), _selector);
        }

        public ISyntaxPackage InjectNodes(scoped ReadOnlySpan<SyntaxNode> nodes, ISyntaxNodeSelector selector, InjectionMode mode)
        {
            var s_selector = new AllSelector(_selector, selector);
            return new SelectorDecoratedSyntaxPackage(_package.InjectNodes(nodes, s_selector, mode), _selector);
        }

        /// <summary>
        /// Drops the narrowing and returns the inner package with all edits made through this
        /// wrapper already applied.
        /// </summary>
        public ISyntaxPackage Peel()
        {
            return _package;
        }

        public ISyntaxPackage SetCalculation<TResult>(ISyntaxGlobalCalculation<TResult> calculation,
            ISyntaxNodeSelector selector)
        {
            var s_selector = new AllSelector(_selector, selector);
            return new SelectorDecoratedSyntaxPackage(_package.SetCalculation(calculation, s_selector), _selector);
        }

        public ISyntaxPackage SetNotification(IPageObjectNotification notification)
        {
            return new SelectorDecoratedSyntaxPackage(_package.SetNotification(notification), _selector);
        }

        public ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValidationValue<TValue> value,
            ISyntaxNodeSelector selector, INotificationTrace notificationTrace) where TProperty : ISyntaxProperty<TValue>
        {
            var s_selector = new AllSelector(_selector, selector);
            return new SelectorDecoratedSyntaxPackage(
                _package.SetProperty<TProperty, TValue>(value, s_selector, notificationTrace), _selector);
        }

        public ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> value,
            ISyntaxNodeSelector selector) where TProperty : ISyntaxProperty<TValue>
        {
            var s_selector = new AllSelector(_selector, selector);
            return new SelectorDecoratedSyntaxPackage(_package.SetProperty<TProperty, TValue>(value, s_selector),
                _selector);
        }

        public ISyntaxPackageResult ToResult()
        {
            // Always throws, so Peel has to come first.
            throw new NotSupportedException("Filtered decorator must be peeled before it can be resolved");
        }

        public ISyntaxPackage Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector)
        {
            var s_selector = new AllSelector(_selector, selector);
            return new SelectorDecoratedSyntaxPackage(_package.Transform(transformer, s_selector), _selector);
        }
    }
}
