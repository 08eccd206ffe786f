/*
 * Moves a set of modifiers within one page object by first taking out every modifier with a
 * matching key and then injecting the given modifiers at an index, optionally into a group.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ModifierProcesses;

namespace Dratanor.Oak.Core.Behavior.Processes
{
	public sealed class MoveModifierProcess : IProcess<Project, Project>
	{
		private readonly int _index;
		private readonly ImmutableArray<IModifier> _modifiers;
		private readonly PageObjectKey _pageObjectKey;
		private readonly ModifierKey? _toGroup;

		public MoveModifierProcess(
			ImmutableArray<IModifier> modifiers,
			int index,
			ModifierKey? toGroup,
			PageObjectKey pageObjectKey)
		{
			this._modifiers = modifiers;
			this._index = index;
			this._toGroup = toGroup;
			this._pageObjectKey = pageObjectKey;
		}

		public Project Resolve(Project project)
		{
			// Keys come from the moved modifiers themselves and are checked against each visited
			// modifier's key within the target page object only.
			var removeKeys = this._modifiers
				.Select(x => x.ModifierCore.Key)
				.ToImmutableHashSet();

			project = ProjectVisitorModule.VisitModifier(project, (
				_,
				pageObjectKey,
				modifier) =>
			{
				if (pageObjectKey != this._pageObjectKey)
				{
					return modifier;
				}

				// Returning default for a modifier in the key set takes it out before injection.
				if (removeKeys.Contains(modifier.GetKey()))
				{
					return default;
				}
				return modifier;
			});

			// Injection runs after removal, so the inserted modifiers are not caught by the key
			// check, and the index applies to the collection as it stands once the moved modifiers
			// are gone.
			var injectModifiersProcess = new InjectModifiersProcess(
				this._pageObjectKey,
				this._modifiers,
				this._index,
				this._toGroup
			);

			return injectModifiersProcess.Resolve(project);
		}
	}
}
