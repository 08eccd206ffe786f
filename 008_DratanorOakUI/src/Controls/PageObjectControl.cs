namespace Dratanor.Oak.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Dratanor.Elements.Results;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.UI.Gizmos;

    /// <summary>
    /// The control that shows one page object on the overlay; its handler builds the gizmos inside
    /// it and receives its mouse input.
    /// </summary>
    public class PageObjectControl : ContentControl, IDisposable
    {
        private RenderResult _renderResult;

        public PageObjectControl(PageObjectKey pageObjectKey, IPageObjectControlHandler handler)
        {
            PageObjectKey = pageObjectKey;
            Handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        public enum PageObjectSelectionState
        {
            NotSelected,
            Selected
        }

        public IPageObjectControlHandler Handler { get; }

        public PageObjectKey PageObjectKey { get; }

        public PageObjectSelectionState SelectionState { get; set; }

        /// <summary>
        /// The gizmos are built anew only when the page object was drawn anew.
        /// </summary>
        public void Update(RenderResult renderResult)
        {
            if (ReferenceEquals(renderResult, _renderResult))
                return;

            _renderResult = renderResult;
            DisposeGizmos(Content);
            Content = Handler.Build(renderResult);
        }

        public void Dispose()
        {
            DisposeGizmos(Content);
            Content = null;
            Handler.Dispose();
        }

        /// <summary>
        /// The gizmos follow the pipelines until they are disposed.
        /// </summary>
        private static void DisposeGizmos(object element)
        {
            if (element is DependencyObject node)
            {
                foreach (var child in LogicalTreeHelper.GetChildren(node))
                    DisposeGizmos(child);
            }

            (element as IDisposable)?.Dispose();
        }
    }
}
