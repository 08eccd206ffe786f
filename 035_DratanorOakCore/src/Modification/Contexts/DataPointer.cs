/*
 * Finds the data pointer that governs a syntax node and reads text content through it. A node
 * whose annotation carries its own pointer uses that pointer, and any other node goes through the
 * inherit pointer.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public static class DataPointer
	{
		/// <summary>
		/// Reads data with no row or column constraint, resolving the pointer first and then asking
		/// it for data in the ambient context.
		/// </summary>
		public static Maybe<ITextContent> GetData(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			Maybe<IDataPointer> source = Resolve(path, DataPointerConstraint.NoConstraint);
			if (!source.HasValue)
				return null;
			return source.Value.GetData(ambientContext);
		}

		public static Maybe<ITextContent> GetData(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, DataPointerConstraint constraint)
		{
			Maybe<IDataPointer> source = Resolve(path, constraint);
			if (!source.HasValue)
				return Maybe<ITextContent>.Empty;
			return source.Value.GetData(ambientContext);
		}

		/// <summary>
		/// An annotation implementing IDataContainer supplies its own pointer. Any other node
		/// defers to the shared InheritDataPointer instance, and both routes receive the path and
		/// constraint unchanged.
		/// </summary>
		public static Maybe<IDataPointer> Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
		{
			if (path.Current.Annotation is IDataContainer annotation)
				return annotation.DataPointer.Resolve(path, constraint);
			else
				return InheritDataPointer.Instance.Resolve(path, constraint);
		}
	}
}
