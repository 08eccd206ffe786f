/*
 * Agenda field a structure column maps to: title, responsible, description or page.
 */
namespace Dratanor.Oak.Core.DocumentModel;

public enum AgendaStructureColumnTarget { Title, Responsible, Description, Page }
