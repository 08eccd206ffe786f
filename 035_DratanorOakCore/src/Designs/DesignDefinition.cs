/*
 * Positional record pairing a design key with a name; equality compares both values.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Designs;

public sealed record class DesignDefinition(
    DesignKey Key,
    string Name);
