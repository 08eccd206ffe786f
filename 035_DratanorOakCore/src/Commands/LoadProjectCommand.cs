/*
 * Command record carrying the project to load.
 */
using Dratanor.Oak.Core.DocumentModel;
namespace Dratanor.Oak.Core.Commands;

public sealed record LoadProjectCommand(Project project);
