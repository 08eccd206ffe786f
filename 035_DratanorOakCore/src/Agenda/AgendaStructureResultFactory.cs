/*
 * Generates every agenda structure of the project once, on the first Resolve, then returns the one
 * stored for a page object key.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Agenda;

public sealed class AgendaStructureResultFactory : IAgendaStructureResultFactory
{
		private readonly Lazy<ImmutableDictionary<PageObjectKey, IAgendaStructureResult>>		_generator;

		public AgendaStructureResultFactory(Project project) => _generator = new(() => AgendaStructurResultGenerator.GenerateFrom(project));

		/// <summary>
		/// An unknown key throws KeyNotFoundException.
		/// </summary>
		public IAgendaStructureResult Resolve(PageObjectKey key) => _generator.Value[key];
}
