/*
 * Convenience overloads that set a plain value as a property. They wrap the value in a
 * TraceableValue carrying an origin, then in a PropertyValue, and pass it to the package's
 * SetProperty. The shorter overload uses PropertyOrigin.Default.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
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
			// An extension method can be called on a null receiver, so the check reports it as an
			// argument error.
			if (package == null)
				throw new ArgumentNullException(nameof(package));

			var v = new PropertyValue<TValue>(new TraceableValue<TValue>(value, origin));

			return package.SetProperty<TProperty, TValue>(v, selector);
		}
	}
}
