/*
 * Declares a sealed resolver with no members of its own; all resolving behavior comes from the
 * base class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using DynamicData;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class SyntaxPropertyResolverLazy : SyntaxPropertyResolver
	{
		/// <summary>
		/// Forwards all three collaborators to the base constructor as they are.
		/// </summary>
		public SyntaxPropertyResolverLazy(ISyntaxPropertyCollection properties, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) : base(properties, ambientContext, calculations)
		{
		}
	}
}
