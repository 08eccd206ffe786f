/*
 * Wraps a GdiGraphicsRenderer so that each render carries debug options taken from two
 * configuration switches. The constructor subscribes to both switches, and the callbacks copy each
 * emitted value into a flag. Render turns the current flags into DebugRenderOptions before it
 * delegates, and Dispose ends both subscriptions.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Rendering;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public sealed class GdiGraphicsConfigurableRenderer : IGdiElementsRenderer, IDisposable
    {
        private readonly GdiGraphicsRenderer _inner;
        /// <summary>
        /// Both flags stay false, so no debug options are added, until their configuration
        /// observable first emits.
        /// </summary>
        private bool _isTextOutlineEnabled;
        private bool _isWatermarkEnabled;
        private IDisposable _textOutlineSetting;
        private IDisposable _watermarkSetting;

        public GdiGraphicsConfigurableRenderer(GdiGraphicsRenderer inner, IConfiguration configuration)
        {
            _watermarkSetting = configuration.IsEnabledObservable("DebugRenderingShowWatermark").Subscribe(OnWatermarkChanged);
            _textOutlineSetting =
                configuration.IsEnabledObservable("DebugRenderingTextOutline").Subscribe(OnTextOutlineChanged);
            _inner = inner;
        }

        void OnTextOutlineChanged(bool enabled) => _isTextOutlineEnabled = enabled;

        void OnWatermarkChanged(bool enabled) => _isWatermarkEnabled = enabled;

        public void Dispose()
        {
            _watermarkSetting?.Dispose();
            _textOutlineSetting?.Dispose();
        }

        public void Render(Graphics graphics, IEnumerable<IRenderArtifact> artifacts)
        {
            // Text outline turns on all the text outlines together; the watermark is independent
            // of it.
            var options = DebugRenderOptions.None;
            if (_isTextOutlineEnabled)
                options |= DebugRenderOptions.Text;

            if (_isWatermarkEnabled)
                options |= DebugRenderOptions.Watermark;

            // The flags are read at call time, so a setting change applies from the next render
            // onward.
            _inner.Render(graphics, artifacts, options);
        }
    }
}
