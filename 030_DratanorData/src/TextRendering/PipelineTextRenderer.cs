/*
 * Renders a single run to a string by dispatching on its type to a specialized renderer. Each
 * renderer is created the first time it is needed, then reused.
 */
using System;
using System.Globalization;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.TextRendering
{
    public sealed class PipelineTextRenderer
    {
        public static readonly PipelineTextRenderer Default = new PipelineTextRenderer();
        /// <summary>
        /// Created lazily on first access through the matching property, with no locking.
        /// </summary>
        private BooleanTextRenderer _booleanRenderer;
        private DateTimeInvariantTextRenderer _dateTimeRenderer;
        private NumberTextRenderer _numberRenderer;
        private StringTextRenderer _stringRenderer;
        private BooleanTextRenderer BooleanRenderer => _booleanRenderer ?? (_booleanRenderer = new BooleanTextRenderer());
        private DateTimeInvariantTextRenderer DateTimeRenderer => _dateTimeRenderer ?? (_dateTimeRenderer = new DateTimeInvariantTextRenderer());
        private NumberTextRenderer NumberRenderer => _numberRenderer ?? (_numberRenderer = new NumberTextRenderer());
        private StringTextRenderer StringRenderer => _stringRenderer ?? (_stringRenderer = new StringTextRenderer());
        
        /// <summary>
        /// Null raises ArgumentNullException. The culture is used only for dates, and any other run
        /// type raises NotSupportedException naming that type.
        /// </summary>
        public string Render(IRun content, CultureInfo culture)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));
            
            switch (content)
            {
                case EmptyRun t:
                    return string.Empty;
                case NumberRun t:
                    return NumberRenderer.Render(t.Number);
                case TextRun t:
                    return StringRenderer.Render(t.Text);
                case DateTimeRun t:
                    return DateTimeRenderer.Render(t.DateTime, culture);
                case BooleanRun t:
                    return BooleanRenderer.Render(t.State);
                default:
                    throw new NotSupportedException($"Unsupported type [{content.GetType()}]");
            }
        }
    }
}
