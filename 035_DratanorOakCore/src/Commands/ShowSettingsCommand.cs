/*
 * Declares a settings request whose mode is optional and defaults to null.
 */
using Dratanor.WebApi.Models;
using Dratanor.WebApi;
namespace Dratanor.Oak.Core.Commands;

public sealed record ShowSettingsCommand(GruntSettingsMode? Mode = null);
