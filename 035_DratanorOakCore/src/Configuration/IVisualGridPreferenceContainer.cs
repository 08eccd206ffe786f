/*
 * Nullable, so the visual grid font size preference can be absent.
 */
namespace Dratanor.Oak.Core.Configuration;

public interface IVisualGridPreferenceContainer
{
    double? VisualGridFontSize { get; }
}
