using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.NotificationSystem;

/// <summary>
///   A notification that the logos of a modifier instance has been updated.
/// </summary>
#pragma warning disable CA1711 // Identifiers should not have incorrect suffix
public sealed class UpdateLogosPageObjectNotification
    : IPageObjectNotification, IEquatable<UpdateLogosPageObjectNotification>
#pragma warning restore CA1711 // Identifiers should not have incorrect suffix
{
    /// <summary>
    ///   Initializes a new instance of the <see cref="UpdateLogosPageObjectNotification" /> class.
    /// </summary>
    /// <param name="commands">The commands that can change the diagram.</param>
    /// <param name="modifierKey">The key of the module that is using the logos.</param>
    /// <param name="entries">The logo entries.</param>
    public UpdateLogosPageObjectNotification(
        IStatefulCommandHandlerContainer commands,
        ModifierKey modifierKey,
        ImmutableArray<ModifierLogoEntry> entries)
    {
        Commands = commands;
        ModifierKey = modifierKey;
        Entries = entries;
    }

    /// <summary>
    ///   Get the commands that can change the diagram.
    /// </summary>
    public IStatefulCommandHandlerContainer Commands { get; }

    /// <summary>
    ///   Get the logo entries.
    /// </summary>
    public ImmutableArray<ModifierLogoEntry> Entries { get; }
    
    /// <summary>
    ///   Get the key of the module that is using the logos.
    /// </summary>
    public ModifierKey ModifierKey { get; }

    /// <inheritdoc />
    public NotificationSeverity Severity => NotificationSeverity.RemoteContent;

    /// <inheritdoc />
    public bool Equals(IPageObjectNotification? other)
    {
        return other is UpdateLogosPageObjectNotification notification && Equals(notification);
    }

    /// <inheritdoc />
    public bool Equals(
        UpdateLogosPageObjectNotification? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        // Entries is an ImmutableArray, whose Equals compares the underlying array reference, not
        // its elements, so equal contents in separate arrays compare unequal.
        return other.Commands.Equals(Commands)
               && other.Entries.Equals(Entries)
               && other.ModifierKey.Equals(ModifierKey);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is UpdateLogosPageObjectNotification notification && Equals(notification);
    }
    
    /// <summary>
    ///   Execute the notification operation.
    /// </summary>
    public void Execute()
    {
        // Only logos whose resource task finished successfully and that are not yet applied are
        // sent; faulted, cancelled or still-running tasks are skipped, so reading Result here
        // never blocks.
        var readyEntries = Entries
            .Where(x => x is { resourceItemTask.Status: System.Threading.Tasks.TaskStatus.RanToCompletion, applied: false })
            .Select(x => (x.name, x.resourceItemTask.Result))
            .ToImmutableArray();
        
        // The command is baked and run even when nothing is ready, in which case it gets an empty
        // array.
        Commands.Bake(new AddLogosToModifierCommand(ModifierKey, readyEntries)).Execute();
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Uses the same three fields as equality, including the array reference for Entries.
        return HashCode.Combine(Commands, Entries, ModifierKey);
    }
}
