/*
 * Result of a find, with an optional parent and typed value lookup.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.DocumentModel
{
	public interface IFindResult
	{
		Maybe<IFindResult> Parent { get; }
		Maybe<T> GetValue<T>() where T : class;
	}
}
