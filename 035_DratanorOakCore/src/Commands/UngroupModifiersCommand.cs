/*
 * Carries the target page object key and the modifier keys to ungroup.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Commands;

public record UngroupModifiersCommand(
	PageObjectKey PageObjectKey,
	ImmutableArray<ModifierKey> ModifierKeys);
