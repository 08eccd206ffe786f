/*
 * Decorates an SvgElementsRenderer with debug options driven by two configuration switches. The
 * constructor subscribes to both switches, and each notification stores a bool that GetOptions
 * reads when Render or RenderToPath starts. The clipped-to-string overloads forward unchanged and
 * ignore the switches. Dispose ends both subscriptions.
 */
using System.IO;
using System.Reactive.Subjects;

using Dratanor.Elements;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

/// <summary>
/// Renders artifacts using SVG.
/// </summary>
public sealed class SvgConfigurableElementsRenderer
    : ISvgElementsRenderer
    , IDisposable
{
    private readonly SvgElementsRenderer _inner;
    private readonly IDisposable _watermarkSetting;
    private readonly IDisposable _textOutlineSetting;
    /// <summary>
    /// Both flags stay false until their observable emits a value.
    /// </summary>
    private bool _isTextOutlineEnabled;
    private bool _isWatermarkEnabled;

    public SvgConfigurableElementsRenderer(
        SvgElementsRenderer inner,
        Configuration.IConfiguration configuration)
    {
        _watermarkSetting = configuration
            .IsEnabledObservable("DebugRenderingShowWatermark")
            .Subscribe(OnWatermarkChanged);

        _textOutlineSetting = configuration
            .IsEnabledObservable("DebugRenderingTextOutline")
            .Subscribe(OnTextOutlineChanged);

        _inner = inner;
    }

    /// <summary>
    /// With both flags set this yields DebugText | DebugWatermark; with neither it yields None.
    /// </summary>
    private RenderOptions GetOptions()
    {
        RenderOptions options = RenderOptions.None;

        if (
            _isTextOutlineEnabled)
        {
            options |= RenderOptions.DebugText;
        }

        if (
            _isWatermarkEnabled)
        {
            options |= RenderOptions.DebugWatermark;
        }

        return options;
    }

    private void OnTextOutlineChanged(bool enabled) => _isTextOutlineEnabled = enabled;

    private void OnWatermarkChanged(bool enabled) => _isWatermarkEnabled = enabled;

    public void Dispose()
    {
        // Stops further flag updates; the wrapped renderer is not disposed here.
        _watermarkSetting?.Dispose();
        _textOutlineSetting?.Dispose();
    }

    public string RenderClippedToString(Rectangle bounds, IEnumerable<IRenderArtifact> artifacts) =>
        _inner.RenderClippedToString(bounds, artifacts);

    /// <summary>
    /// Caller-supplied options pass through as given, without the switch-driven flags merged in.
    /// </summary>
    public string RenderClippedToString(Rectangle bounds, IEnumerable<IRenderArtifact> artifacts, RenderOptions renderOptions) =>
        _inner.RenderClippedToString(bounds, artifacts, renderOptions);

    public async Task<Rectangle> Render(Stream stream, Rectangle initialBounds, IEnumerable<IRenderArtifact> artifacts)
    {
        // Options are captured once, so a switch change during the await leaves this render
        // unaffected.
        var options = GetOptions();
        return await _inner.Render(stream, initialBounds, artifacts, options);
    }

    public async Task<string> RenderToPath(IRenderArtifact artifact, string filePath, Dratanor.Library.IO.IFileSystem fileSystem)
    {
        var options = GetOptions();
        return await _inner.RenderToPath(artifact, filePath, fileSystem, options);
    }
}
