/*
 * Agenda structure whose column visibility is queried by key and changed through
 * WithColumnVisibility, which returns a structure rather than returning nothing.
 */
namespace Dratanor.Oak.Core.Agenda
{
    using System;

    public interface IAgendaStructure : IEquatable<IAgendaStructure>
    {
        bool IsColumnVisible(AgendaStructureColumnKey key);

        IAgendaStructure WithColumnVisibility(AgendaStructureColumnKey key, bool isVisible);
    }
}
