using System;

namespace Dratanor.Oak.Core.Positioning
{
    /// <summary>
    /// A notification shown to the user; OnClose runs when the user closes it.
    /// </summary>
    public sealed class UINotificationOperation : IUIOperation
    {
        public UINotificationOperation(string text, Action onClose)
        {
            Text = text ?? throw new ArgumentNullException(nameof(text));
            OnClose = onClose ?? throw new ArgumentNullException(nameof(onClose));
        }

        public Action OnClose { get; }

        public string Text { get; }
    }
}
