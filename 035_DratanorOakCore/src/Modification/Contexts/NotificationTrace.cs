/*
 * Records a warning as a description, an optional support link and the producer of the affected
 * syntax node, and turns it into a page object notification on demand. CreateNotification moves
 * from a plot definition producer to its parent, and it includes a modifier key when that producer
 * owns a modifier context.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class NotificationTrace : INotificationTrace
    {
        private readonly string _description;
        private readonly string _supportlink;
        private readonly ISyntaxNodeProducer _syntaxNodeProducer;

        /// <summary>
        /// Factory for the warning about an unavailable font.
        /// </summary>
        public static NotificationTrace Font(ISyntaxNodeProducer producer)
        {
            return new NotificationTrace(producer, "The selected font is not available", "https://support.example/hc/en-us/articles/360017380098");
        }

        public NotificationTrace(ISyntaxNodeProducer syntaxNodeProducer, string description, string supportlink = null)
        {
            _syntaxNodeProducer = syntaxNodeProducer;
            _description = description;
            _supportlink = supportlink;
        }

        /// <summary>
        /// Both branches produce Warning severity. The support link is passed only to the modifier
        /// variant.
        /// </summary>
        public IPageObjectNotification CreateNotification()
        {
            var producer = _syntaxNodeProducer;
            // Only one level is unwrapped, so the owner check runs on the plot producer's direct
            // parent.
            if (producer is PlotDefinitionProducer plotProducers)
            {
                producer = plotProducers.Parent;
            }

            if (producer is ModifierContextOwner owner)
            {
                return new SimplePageObjectModifierNotification(owner.ModifierKey, _description, _supportlink, NotificationSeverity.Warning);
            }

            return new SimplePageObjectNotification(_description, NotificationSeverity.Warning);
        }
    }
}
