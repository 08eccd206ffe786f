/*
 * Inverts one modifier auxiliary, found by key, wherever it occurs in the project by running Visit
 * over every auxiliary.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes
{
	public class InvertAuxiliaryProcess : IProcess<Project, Project>
	{
		private readonly ModifierAuxiliaryKey _key;

		public InvertAuxiliaryProcess(ModifierAuxiliaryKey key)
		{
			this._key = key;
		}

		private IModifierAuxiliary Visit(IModifierAuxiliary auxiliary)
		{
			var key = auxiliary.Key;

			if (this._key != key)
			{
				return auxiliary;
			}
			// A matching auxiliary that isn't invertible is returned unchanged, as is any
			// non-matching one.
			if (auxiliary is IInvertibleAuxiliary invertible)
			{
				return invertible.Invert();
			}
			return auxiliary;
		}

		public Project Resolve(Project input)
		{
			return ProjectVisitorModule.VisitAuxiliary(input, this.Visit);
		}
	}
}
