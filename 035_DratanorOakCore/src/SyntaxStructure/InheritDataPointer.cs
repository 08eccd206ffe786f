/*
 * The fallback pointer for nodes that have no data container of their own. It holds no data itself
 * and hands resolution to the nearest ancestor whose annotation is an IDataContainer.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class InheritDataPointer : IDataPointer
{
	public static readonly InheritDataPointer Instance;

	static InheritDataPointer()
	{
		Instance = new InheritDataPointer();
	}

	private InheritDataPointer()
	{
	}

	public Text? GetData(ISyntaxAmbientContext ambientContext)
	{
		return null;
	}

	public IDataPointer? Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
	{
		// Reaching the root without finding a container yields null, which means the node has no
		// data.
		if (path.Parent is null)
		{
			return null;
		}

		if (path.Parent.Current.Annotation is IDataContainer dataSpacePointer)
		{
			return dataSpacePointer.DataPointer.Resolve(path.Parent, constraint);
		}
		else
		{
			return Resolve(path.Parent, constraint);
		}
	}
}
