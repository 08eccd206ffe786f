/*
 * Provides three sentinel data pointers that are told apart only by reference identity. None of
 * them carries data: GetData and Resolve always return empty.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class SpecialDataPointer : IDataPointer
	{
		public static readonly SpecialDataPointer MaximumValue;
		public static readonly SpecialDataPointer MinimumValue;
		public static readonly SpecialDataPointer ValueAxis;

		static SpecialDataPointer()
		{
			MaximumValue = new SpecialDataPointer();
			MinimumValue = new SpecialDataPointer();
			ValueAxis = new SpecialDataPointer();
		}

		/// <summary>
		/// The private constructor keeps the three static instances the only ones in existence.
		/// </summary>
		private SpecialDataPointer()
		{
		}

		public Maybe<ITextContent> GetData(ISyntaxAmbientContext ambientContext)
		{
			return Maybe<ITextContent>.Empty;
		}

		public Maybe<IDataPointer> Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
		{
			return Maybe<IDataPointer>.Empty;
		}
	}
}
