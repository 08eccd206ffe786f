/*
 * Wraps another ISyntaxPackage and pairs every selector-based operation with a fixed selector.
 * Each call forwards to the inner package, passing an AllSelector built from the stored selector
 * and the caller's selector. The returned package is wrapped again, so the decoration survives
 * chained calls. Resolution is not available in wrapped form: callers must Peel to get the inner
 * package before calling ToResult.
 */
using System;

using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public class SelectorDecoratedSyntaxPackage : ISyntaxPackage
	{
		readonly ISyntaxPackage _package;
		/// <summary>
		/// Selector paired with every caller-supplied selector through AllSelector.
		/// </summary>
		readonly ISyntaxNodeSelector _selector;

		public SelectorDecoratedSyntaxPackage(ISyntaxPackage package, ISyntaxNodeSelector selector)
		{
			_package = package;
			_selector = selector;
		}

		public int StackIndex => _package.StackIndex;

		/// <summary>
		/// Stack index changes involve no selector, so the call is forwarded as is and only the
		/// result is re-wrapped.
		/// </summary>
		public ISyntaxPackage BumpStackIndex(int increment = 1)
		{
			return new SelectorDecoratedSyntaxPackage(_package.BumpStackIndex(increment), _selector);
		}

		public ISyntaxPackage ClearChildren(ISyntaxNodeSelector selector)
		{
			// Reassigning the parameter makes the inner package receive the combined selector, not
			// the caller's original one.
			selector = new AllSelector(_selector, selector);

			return new SelectorDecoratedSyntaxPackage(_package.ClearChildren(selector), _selector);
		}

		public ISyntaxPackage InjectNode(ISyntaxNode node, ISyntaxNodeSelector selector, InjectionMode mode)
		{
			selector = new AllSelector(_selector, selector);

			return new SelectorDecoratedSyntaxPackage(_package.InjectNode(node, selector, mode), _selector);
		}

		/// <summary>
		/// Returns the inner package with all its changes so far, dropping the decoration; this is
		/// the only route to ToResult.
		/// </summary>
		public ISyntaxPackage Peel()
		{
			return _package;
		}

		public ISyntaxPackage SetCalculation<TResult>(ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector)
		{
			selector = new AllSelector(_selector, selector);

			return new SelectorDecoratedSyntaxPackage(_package.SetCalculation<TResult>(calculation, selector), _selector);
		}

		public ISyntaxPackage SetNotification(IPageObjectNotification notification)
		{
			// Notifications take no selector, so this call is passed through unchanged.
			var package = new SelectorDecoratedSyntaxPackage(_package.SetNotification(notification), _selector);

			return package;
		}

		public ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValidationValue<TValue> value, ISyntaxNodeSelector selector, INotificationTrace notificationTrace)
			where TProperty : ISyntaxProperty<TValue>
		{
			selector = new AllSelector(_selector, selector);

			return new SelectorDecoratedSyntaxPackage(_package.SetProperty<TProperty, TValue>(value, selector, notificationTrace), _selector);
		}

		public ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> value, ISyntaxNodeSelector selector)
			where TProperty : ISyntaxProperty<TValue>
		{
			selector = new AllSelector(_selector, selector);

			return new SelectorDecoratedSyntaxPackage(_package.SetProperty<TProperty, TValue>(value, selector), _selector);
		}

		public ISyntaxPackageResult ToResult()
		{
			// Always throws, whatever the state of the inner package.
			throw new NotSupportedException("Filtered decorator must be peeled before it can be resolved");
		}

		public ISyntaxPackage Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector)
		{
			selector = new AllSelector(_selector, selector);

			return new SelectorDecoratedSyntaxPackage(_package.Transform(transformer, selector), _selector);
		}
	}
}
