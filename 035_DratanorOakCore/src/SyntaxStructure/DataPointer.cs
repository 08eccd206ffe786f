/*
 * Extension helpers that find the data pointer governing a syntax node and read its text.
 * Resolution starts at the node itself: an IDataContainer annotation supplies the pointer, and
 * otherwise InheritDataPointer searches the ancestors.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public static class DataPointer
{
	public static Text? GetData(this ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
	{
		// With NoConstraint, neither a column key nor a row key narrows the lookup, and the result
		// is null when no pointer resolves.
		return Resolve(path, DataPointerConstraint.NoConstraint)?.GetData(ambientContext);
	}

	public static Text? GetData(this ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, DataPointerConstraint constraint)
	{
		return Resolve(path, constraint)?.GetData(ambientContext);
	}

	public static IDataPointer? Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
	{
		if (path.Current.Annotation is IDataContainer dataSpacePointer)
		{
			return dataSpacePointer.DataPointer.Resolve(path, constraint);
		}
		else
		{
			return InheritDataPointer.Instance.Resolve(path, constraint);
		}
	}
}
