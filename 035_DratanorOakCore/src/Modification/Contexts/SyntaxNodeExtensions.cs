using System;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// Extensions on syntax nodes
	/// </summary>
	public static class SyntaxNodeExtensions
	{
		/// <summary>
		/// Gets nodes of TAnnotation annotation
		/// </summary>
		/// <typeparam name="TAnnotation">Type of annotation to look for</typeparam>
		public static ImmutableArray<ISyntaxNode> OfAnnotation<TAnnotation>(this ImmutableList<ISyntaxNode> source)
			where TAnnotation : ISyntaxNodeAnnotation
			=>
				source.Where(n => n.Annotation is TAnnotation)
					.ToImmutableArray();

	}
}
