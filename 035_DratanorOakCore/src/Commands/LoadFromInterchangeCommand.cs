/*
 * Command record holding the path of an interchange file to load.
 */
using System.Text.Json;

namespace Dratanor.Oak.Core.Commands;

public sealed record LoadFromInterchangeCommand(string FilePath);
