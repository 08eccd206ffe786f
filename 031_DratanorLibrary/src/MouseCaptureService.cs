/*
 * Tracks whether a root element holds WPF mouse capture and raises CaptureReleased once capture
 * has moved out of that element's subtree. EstablishCapture takes capture and hooks the root's
 * LostMouseCapture handler, which re-captures, ignores or reports each loss. ReleaseCapture lets
 * go inside a suspend scope, and all release reports pass through NotifyReleaseCapture, gated by
 * _suspendService.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Optimization;
using Dratanor.Library.WPF;

namespace Dratanor.Library
{
    /// <summary>
    /// Represents a service for managing mouse capture in a WPF application.
    /// </summary>
    /// <typeparam name="T">The type of the root element for mouse capturing.</typeparam>
    public sealed class MouseCaptureService<T> : IMouseCaptureService where T : UIElement
    {
        private readonly bool _allowCaptureSteal;
        private readonly CaptureMode _mode;
        private readonly T _root;
        private EventSource<MouseCaptureService<T>, EventArgs> _captureReleased;
        private bool _isCaptured;
        private bool _isEstablished;
        private EventListener _listener;
        private readonly SuspendService _suspendService = new SuspendService();

        /// <summary>
        /// Initializes a new instance of the <see cref="MouseCaptureService{T}"/> class.
        /// </summary>
        /// <param name="rootElement">The root element for mouse capturing.</param>
        /// <param name="mode">The capture mode.</param>
        /// <param name="allowCaptureSteal">Indicates whether capture stealing is allowed.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="rootElement"/> is null.</exception>
        public MouseCaptureService(T rootElement, CaptureMode mode, bool allowCaptureSteal = true)
        {
            var r = rootElement;
            if (rootElement == null)
            {
                throw new ArgumentNullException(nameof(rootElement));
            }

            _root = r;
            _mode = mode;
            _allowCaptureSteal = allowCaptureSteal;

            // When Resumed reports Dirty, SuspendServiceOnResume calls NotifyReleaseCapture again
            // for a report held back while ReleaseCapture's suspend scope was open.
            _listener.SubscribeStrong<SuspendService, ResumedEventArgs>(
                _suspendService.Resumed,
                SuspendServiceOnResume);
        }

        /// <inheritdoc />
        public bool IsCaptured => _isCaptured;

        /// <inheritdoc />
        public bool IsEstablished => _isEstablished;

        /// <inheritdoc />
        public IEvent<IMouseCaptureService, EventArgs> CaptureReleased => _captureReleased.Get();

        private void EstablishCaptureCore()
        {
            // Mouse.Capture returns whether capture was taken; only on success is the lost-capture
            // handler hooked.
            _isCaptured = Mouse.Capture(_root, _mode);
            if (_isCaptured)
            {
                EstablishmentBegin();
            }
        }

        private void EstablishmentBegin()
        {
            // Guard against adding the lost-capture handler twice when capture is re-taken while
            // already established.
            if (_isEstablished)
            {
                return;
            }

            _isEstablished = true;
            Mouse.AddLostMouseCaptureHandler(_root, MouseOnLostMouseCapture);
        }

        private void EstablishmentEnd()
        {
            // Guard against removing a handler that was never added.
            if (!_isEstablished)
            {
                return;
            }

            _isEstablished = false;
            Mouse.RemoveLostMouseCaptureHandler(_root, MouseOnLostMouseCapture);
        }

        private bool IsDescendant(DependencyObject node)
        {
            // IsDescendantOf compares _root with the nearest ancestor of type T, so this is false
            // whenever another T sits between node and _root.
            return node != null && node.IsDescendantOf(_root);
        }

        private void MouseOnLostMouseCapture(object sender, MouseEventArgs e)
        {
            var element = sender as UIElement;
            // After EstablishmentEnd nothing here reacts, even if the handler still fires.
            if (!_isEstablished)
            {
                return;
            }

            // The loss came from a source other than the root, and nothing holds capture now, so
            // the root takes capture back and the event is marked handled.
            if (e.OriginalSource != element && Mouse.Captured == null)
            {
                EstablishCaptureCore();
                e.Handled = true;
                return;
            }

            var capturedElement = Mouse.Captured;
            if (!ReferenceEquals(capturedElement, element))
            {
                _isCaptured = false;
            }

            // A release is reported only when capture went to nothing or to an element outside the
            // root's subtree; moving capture to a descendant keeps the service established.
            if ((capturedElement == null || !IsDescendant(capturedElement as DependencyObject)) &&
                !ReferenceEquals(capturedElement, element))
            {
                NotifyReleaseCapture();
            }
        }

        private void NotifyReleaseCapture()
        {
            // Only when TryAccess succeeds is the handler unhooked and CaptureReleased raised.
            if (_suspendService.TryAccess())
            {
                EstablishmentEnd();
                _captureReleased.Raise(this, EventArgs.Empty);
            }
        }

        private void SuspendServiceOnResume(SuspendService sender, ResumedEventArgs args)
        {
            if (args.Dirty)
            {
                NotifyReleaseCapture();
            }
        }

        /// <inheritdoc />
        public bool EstablishCapture()
        {
            // Already captured by the root, so nothing changes.
            if (Mouse.Captured == _root)
            {
                return true;
            }

            // Another element holds capture and stealing is disallowed, so the current capture is
            // left alone.
            if (Mouse.Captured != null && !_allowCaptureSteal)
            {
                return false;
            }

            EstablishCaptureCore();
            // The result is _isEstablished, which EstablishmentBegin sets only after Mouse.Capture
            // succeeds.
            return _isEstablished;
        }

        /// <inheritdoc />
        public void ReleaseCapture()
        {
            if (Mouse.Captured != _root)
            {
                return;
            }

            // Clearing capture inside the scope means that NotifyReleaseCapture calls, from here
            // or from the lost-capture handler, go through TryAccess while the scope is open.
            using (_suspendService.Suspend())
            {
                Mouse.Capture(null);
                _isCaptured = false;
                NotifyReleaseCapture();
            }
        }
    }
}
