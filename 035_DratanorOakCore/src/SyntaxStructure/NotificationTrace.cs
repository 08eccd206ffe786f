/*
 * Keeps a warning text and an optional support link for a syntax node producer and turns them into
 * a page-object notification on demand. CreateNotification first steps from a plot definition
 * producer to its parent. If the producer owns a modifier context, it attaches the modifier key
 * and link; otherwise it builds a plain notification without the link.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class NotificationTrace : INotificationTrace {
    private readonly string _description;
    private readonly string? _supportlink;

    /// <summary>
    /// Preset for a font that is not available, with a support link attached.
    /// </summary>
    public static NotificationTrace Font(ISyntaxNodeProducer producer) => new NotificationTrace(producer, "The selected font is not available", "https://support.example/why-is-my-font-not-displayed-correctly");

    public NotificationTrace(ISyntaxNodeProducer syntaxNodeProducer, string description, string? supportlink = null) {
        _syntaxNodeProducer = syntaxNodeProducer;
        _description = description;
        _supportlink = supportlink;
    }
    private readonly ISyntaxNodeProducer _syntaxNodeProducer;

    public IPageObjectNotification CreateNotification() {
        ISyntaxNodeProducer producer = _syntaxNodeProducer;

        // Swaps a plot definition for its parent, so that the parent is the one tested against
        // ModifierContextOwner below.
        if (producer is PlotDefinitionProducer plotDefinition) // A bit hacky :P
        {
            producer = plotDefinition.Parent;
        }

        // Both branches use Warning severity.
        return producer is ModifierContextOwner owner
            ? new SimplePageObjectModifierNotification(owner.ModifierKey, _description, _supportlink, NotificationSeverity.Warning)
            : new SimplePageObjectNotification(_description, NotificationSeverity.Warning);
    }
}
