/*
 * Holds fixed identifiers and default texts for agenda content. Each structure column key wraps a
 * GUID parsed from a literal, so a key is the same on every run and can be stored and compared.
 * The two label strings are the placeholder texts that new chapters receive.
 */
using Dratanor.Oak.Core.DocumentModel;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Agenda;

public static class AgendaColumnKeys
{
    public static class Structure
    {
        /// <summary>
        /// ParseExact with format "B" accepts only the braced form, so a literal without braces
        /// throws during type initialization.
        /// </summary>
        public static AgendaStructureColumnKey Description { get; } = new AgendaStructureColumnKey(Guid.ParseExact("{8BF3A4D6-4F03-49F8-818B-22F91D69C33F}", "B")); 
        public static AgendaStructureColumnKey Duration { get; } = new AgendaStructureColumnKey(Guid.ParseExact("{366485F1-1155-4E11-8FA5-2DC2D3BC9A20}", "B")); 
        public static AgendaStructureColumnKey Level { get; } = new AgendaStructureColumnKey(Guid.ParseExact("{76DF6F68-63F7-441F-B086-2944BFD231B9}", "B")); 
        public static AgendaStructureColumnKey PageNumber { get; } = new AgendaStructureColumnKey(Guid.ParseExact("{51950CE7-FCE1-487D-A0C5-23E86F1DA70D}", "B")); 
        public static AgendaStructureColumnKey Responsible { get; } = new AgendaStructureColumnKey(Guid.ParseExact("{B1646966-E9BE-48CB-9FEB-9F96414D54FD}", "B")); 
        public static AgendaStructureColumnKey Title { get; } = new AgendaStructureColumnKey(Guid.ParseExact("{2DA2FBDD-0E1F-4D51-8E18-6C931667D943}", "B"));
    }
}

public class AgendaConstants
{
    public static string DefaultResponsibleLabelText => "Responsible";
    public static string DefaultTitleLabelText => "Chapter title";

}
