/*
 * Selects syntax nodes whose current annotation is an auxiliary annotation with the key given at
 * construction. Ambient context and property resolver take no part.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors
{
	public sealed class PlotAuxiliarySelector : ISyntaxNodeSelector
	{
		private readonly ModifierAuxiliaryKey _key;

		public PlotAuxiliarySelector(ModifierAuxiliaryKey key)
		{
			_key = key;
		}

		#region Interface: ISyntaxNodeSelector
		public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
		{
			// Any other annotation, including null, is rejected before the keys are compared with
			// ==.
			return path.Current.Annotation is IAuxiliarySyntaxAnnotation auxiliary && auxiliary.AuxiliaryKey == _key;
		}
		#endregion
	}
}
