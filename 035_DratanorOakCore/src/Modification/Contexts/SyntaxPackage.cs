/*
 * Immutable bundle of a syntax tree with its property, calculation and notification collections
 * and an ambient context. Every modifying call returns a package, reusing the current one when the
 * underlying collection or tree comes back as the same instance. Tree-changing operations first
 * resolve calculations against the current tree. They then build a lazy property resolver, so
 * selectors and the tree operation can read property values. ToResult produces the read-only
 * SyntaxPackageResult.
 */
using System;

using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class SyntaxPackage : ISyntaxPackage
	{
		/// <summary>
		/// Passed unchanged to every package derived from this one and to each tree, calculation
		/// and validation call; it is not exposed as a property.
		/// </summary>
		private readonly ISyntaxAmbientContext _ambientContext;

		/// <summary>
		/// Starts with new, empty property, calculation and notification collections and a stack
		/// index of 0.
		/// </summary>
		public static SyntaxPackage Create(ISyntaxTree syntaxTree, ISyntaxAmbientContext ambientContext)
		{
			return new SyntaxPackage(syntaxTree, SyntaxPropertyCollection.Create(), new SyntaxCalculationCollection(), new PageObjectModifierNotificationCollection(), ambientContext);
		}

		public SyntaxPackage(ISyntaxTree syntaxTree, ISyntaxPropertyCollection properties, ISyntaxCalculationCollection calculations, IPageObjectNotificationCollection notifications, ISyntaxAmbientContext ambientContext, int stackIndex = 0)
		{
			SyntaxTree = syntaxTree ?? throw new ArgumentNullException(nameof(syntaxTree));
			Properties = properties ?? throw new ArgumentNullException(nameof(properties));
			Calculations = calculations ?? throw new ArgumentNullException(nameof(calculations));
			Notifications = notifications ?? throw new ArgumentNullException(nameof(notifications));

			_ambientContext = ambientContext ?? throw new ArgumentNullException(nameof(ambientContext));

			StackIndex = stackIndex;
		}

		public ISyntaxCalculationCollection Calculations { get; }

		public IPageObjectNotificationCollection Notifications { get; }

		public ISyntaxPropertyCollection Properties { get; }

		public int StackIndex { get; }

		public ISyntaxTree SyntaxTree { get; }

		ISyntaxPackage WithCalculations(ISyntaxCalculationCollection calculations)
		{
			if (calculations == null)
				throw new ArgumentNullException(nameof(calculations));

			// Reference comparison: if the collection call returned the same instance, no new
			// package is allocated.
			if (calculations == Calculations)
				return this;

			return new SyntaxPackage(SyntaxTree, Properties, calculations, Notifications, _ambientContext, StackIndex);
		}

		ISyntaxPackage WithNotifications(IPageObjectNotificationCollection notifications)
		{
			if (notifications == null)
				throw new ArgumentNullException(nameof(notifications));

			if (notifications == Notifications)
				return this;

			return new SyntaxPackage(SyntaxTree, Properties, Calculations, notifications, _ambientContext, StackIndex);
		}

		ISyntaxPackage WithProperties(ISyntaxPropertyCollection properties)
		{
			if (properties == null)
				throw new ArgumentNullException(nameof(properties));

			if (properties == Properties)
				return this;

			return new SyntaxPackage(SyntaxTree, properties, Calculations, Notifications, _ambientContext, StackIndex);
		}

		ISyntaxPackage WithSyntaxTree(ISyntaxTree syntaxTree)
		{
			if (syntaxTree == null)
				throw new ArgumentNullException(nameof(syntaxTree));

			if (syntaxTree == SyntaxTree)
				return this;

			return new SyntaxPackage(syntaxTree, Properties, Calculations, Notifications, _ambientContext, StackIndex);
		}

		public ISyntaxPackage BumpStackIndex(int increment = 1)
		{
			// Zero passes this check despite the message and yields a new package with the same
			// index. For example, StackIndex 2 with increment 3 gives 5.
			if (increment < 0)
				throw new ArgumentOutOfRangeException(nameof(increment), $"{nameof(increment)} must be positive");

			return new SyntaxPackage(SyntaxTree, Properties, Calculations, Notifications, _ambientContext, StackIndex + increment);
		}

		public ISyntaxPackage ClearChildren(ISyntaxNodeSelector selector)
		{
			// Calculation results come from the tree as it is before clearing, so selectors see
			// values from the current state.
			var propertyResolver = new SyntaxPropertyResolverLazy(Properties, _ambientContext, Calculations.Resolve(SyntaxTree, _ambientContext));
			var syntaxTree = SyntaxTree.ClearChildren(selector, _ambientContext, propertyResolver);

			return WithSyntaxTree(syntaxTree);
		}

		public ISyntaxPackage InjectNode(ISyntaxNode node, ISyntaxNodeSelector selector, InjectionMode mode)
		{
			// Same pattern as ClearChildren: selectors and injection read properties through
			// calculations resolved on the pre-injection tree.
			var propertyResolver = new SyntaxPropertyResolverLazy(Properties, _ambientContext, Calculations.Resolve(SyntaxTree, _ambientContext));
			var syntaxTree = SyntaxTree.InjectNode(node, selector, _ambientContext, mode, propertyResolver);

			return WithSyntaxTree(syntaxTree);
		}

		public ISyntaxPackage SetCalculation<TResult>(ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector)
		{
			var calculations = this.Calculations.SetCalculation(calculation, selector);

			return WithCalculations(calculations);
		}

		public ISyntaxPackage SetNotification(IPageObjectNotification notification)
		{
			var notifications = this.Notifications.ReportNotification(notification);

			return WithNotifications(notifications);
		}

		public ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValidationValue<TValue> value, ISyntaxNodeSelector selector, INotificationTrace notificationTrace)
			where TProperty : ISyntaxProperty<TValue>
		{
			// A failed validation does not throw and does not set the property. Instead, the
			// notification built by the trace is recorded, and the rest of the package is left
			// unchanged.
			if (!value.Validate(_ambientContext))
			{
				var notifications = this.Notifications.ReportNotification(notificationTrace.CreateNotification());

				return this.WithNotifications(notifications);
			}

			var properties = Properties.SetProperty<TProperty, TValue>(value, selector);

			return WithProperties(properties);
		}

		public ISyntaxPackage SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> value, ISyntaxNodeSelector selector)
			where TProperty : ISyntaxProperty<TValue>
		{
			// This overload does no validation; the value goes straight into the property
			// collection.
			var properties = Properties.SetProperty<TProperty, TValue>(value, selector);

			return WithProperties(properties);
		}

		public ISyntaxPackageResult ToResult()
		{
			// Calculations are resolved against the final tree only at this point. Notifications
			// are frozen into a list for the result.
			var calculations = Calculations.Resolve(SyntaxTree, _ambientContext);
			var notifications = Notifications.ToResult();

			return new SyntaxPackageResult(SyntaxTree, Properties, calculations, notifications, _ambientContext);
		}

		public ISyntaxPackage Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector)
		{
			// Transformation reads properties through calculations resolved against the tree
			// before the transform runs.
			var propertyResolver = new SyntaxPropertyResolverLazy(Properties, _ambientContext, Calculations.Resolve(SyntaxTree, _ambientContext));
			var syntaxTree = SyntaxTree.Transform(transformer, selector, _ambientContext, propertyResolver);

			return WithSyntaxTree(syntaxTree);
		}
	}
}
