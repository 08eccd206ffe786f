/*
 * Provides a generic migration step that converts a stored static customization stack from one
 * value type to another. Each customization keeps its target and position while its value passes
 * through a caller-supplied function.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.Migrators;

public static class StaticStyleMigrator
{
	public static void MigrateValues<
		[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)]
		TValueOld,
		[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)]
		TValueNew>(
		this IMigrationMessage message,
		uint oldField,
		uint newField,
		Func<TValueOld, TValueNew> migration)
	{
		// Runs only when the new field is unset, and in that case the old field is required or
		// InvalidOperationException is thrown.
		if (!message.IsExplicitlySet(newField))
		{
			if (!message.IsExplicitlySet(oldField))
			{
				throw new InvalidOperationException("Cannot migrate when the required source field is not set");
			}

			StaticCustomizationStack<TValueOld> inputField = message.GetMemberValue<StaticCustomizationStack<TValueOld>>(oldField); ;

			// For example, [(T1, 3), (T2, 5)] with x => x * 2 becomes [(T1, 6), (T2, 10)], and an
			// empty stack yields an empty stack.
			StaticCustomizationStack<TValueNew> outputField = inputField.Customizations
				.Select(x => StaticCustomization.Create(x.Target, migration(x.Value)))
				.Pipe(x => StaticCustomizationStack.Create(x.ToImmutableArray()));

			message.OverwriteValue(newField, outputField);
		}
	}
}
