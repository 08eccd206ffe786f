using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.NotificationSystem;

/// <summary>
///     External content available notification, showing that external content in a template has been successfully
///     downloaded.
/// </summary>
public sealed class ModifierRemoteContentAvailableNotification : IPageObjectModifierNotification
{
    /// <summary>
    /// Only the key varies between instances; the description, severity and link are fixed for
    /// every modifier.
    /// </summary>
    public ModifierRemoteContentAvailableNotification(ModifierKey modifierKey)
    {
        ModifierKey = modifierKey;
    }

    /// <inheritdoc />
    public string Description => "Remote content available";

    /// <inheritdoc />
    public ModifierKey ModifierKey { get; }

    /// <inheritdoc />
    public NotificationSeverity Severity => NotificationSeverity.RemoteContent;

    /// <inheritdoc />
    public string SupportLink => null;

    public bool Equals(IPageObjectNotification? other) =>
        other is ModifierRemoteContentAvailableNotification castedOther && castedOther.ModifierKey.Equals(ModifierKey);
}
