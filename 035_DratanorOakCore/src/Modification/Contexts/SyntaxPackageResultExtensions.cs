/*
 * Read helpers over a finished package result. Each one forwards to the result's properties,
 * calculations or a DataPointer call, supplying the result's ambient context and resolved
 * calculations. This saves callers from passing those in every time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;


using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public static class SyntaxPackageResultExtensions
	{
		public static TResult Calculate<TResult>(this ISyntaxPackageResult result, ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector, ISyntaxPropertyResolver propertyResolver)
		{
			return result.Calculations.Calculate(calculation, selector, propertyResolver);
		}

		/// <summary>
		/// Uses yield, so the tree is flattened and the resolver built only when enumeration
		/// starts. Each new enumeration scans again.
		/// </summary>
		public static IEnumerable<ISyntaxNodePath> FindBySelector(this ISyntaxPackageResult result, ISyntaxNodeSelector selector)
		{
			var allPaths = result.SyntaxTree.FlattenToPaths();

			var propertyResolver = new SyntaxPropertyResolverLazy(result.Properties, result.AmbientContext, result.Calculations);
			foreach (var p in allPaths)
			{
				// Paths keep their order from FlattenToPaths; only those the selector accepts are
				// returned.
				if (selector.Accepts(p, result.AmbientContext, propertyResolver))
					yield return p;
			}
		}

		/// <summary>
		/// Returns null when no data exists at the path or the data is not a DateTimeRun.
		/// </summary>
		public static DateTimeInvariant GetDataValueAsDate(this ISyntaxPackageResult result, ISyntaxNodePath path)
		{
			var textRuns = result.GetDataValue(path);

			if (!textRuns.HasValue)
				return null;

			if (!(textRuns.Value is DateTimeRun number))
				return null;

			return number.DateTime;
		}


		/// <summary>
		/// Returns null in the same two cases as the date variant: no data, or data that is not a
		/// NumberRun.
		/// </summary>
		public static Number? GetDataValueAsNumber(this ISyntaxPackageResult result, ISyntaxNodePath path)
		{
			var textRuns = result.GetDataValue(path);

			if (!textRuns.HasValue)
				return null;

			if (!(textRuns.Value is NumberRun number))
				return null;

			return number.Number;
		}

		public static Maybe<ITextContent> GetDataValue(this ISyntaxPackageResult result, ISyntaxNodePath path)
		{
			// Looks up data for the path through DataPointer.GetData using this result's ambient
			// context.
			return DataPointer.GetData(path, result.AmbientContext);
		}

		public static Maybe<ITextContent> GetDataValue(this ISyntaxPackageResult result, ISyntaxNodePath path, DataPointerConstraint constraint)
		{
			// Same lookup as the overload above, but it also passes the constraint through.
			return DataPointer.GetData(path, result.AmbientContext, constraint);
		}

		public static bool IsValueModified<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path)
			where TProperty : ISyntaxProperty<TValue>
		{
			return result.Properties.IsValueModified<TValue, TProperty>(path, result.AmbientContext, result.Calculations);
		}

		public static ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path)
			where TProperty : ISyntaxProperty<TValue>
		{
			return result.Properties.ResolveContainer<TValue, TProperty>(path, result.AmbientContext, result.Calculations);
		}
		/// <summary>
		/// Like the overload above, with the threshold origin passed through to the property
		/// collection.
		/// </summary>
		public static ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path, PropertyOrigin threshold)
			where TProperty : ISyntaxProperty<TValue>
		{
			return result.Properties.ResolveContainer<TValue, TProperty>(path, result.AmbientContext, result.Calculations, threshold);
		}
		public static TValue ResolveStaticValue<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path)
			where TProperty : ISyntaxProperty<TValue>
		{
			return result.Properties.ResolveStaticValue<TValue, TProperty>(path, result.AmbientContext, result.Calculations);
		}

		public static TValue ResolveValue<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path)
			where TProperty : ISyntaxProperty<TValue>
		{
			return result.Properties.ResolveValue<TValue, TProperty>(path, result.AmbientContext, result.Calculations);
		}
	}
}
