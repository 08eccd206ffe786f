using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;

namespace Dratanor.Elements.Text.Results;

/// <summary>
/// Models a chunk style, containing a <see cref="MeasureResult"/>, <see cref="CharacterStyle"/> and <see cref="BaselineOffset"/>. Exposing a couple of shortcuts like <see cref="Font"/>, <see cref="Color"/> and <see cref="BaselineAlignment"/> for easier use. There are also <see cref="Ascent"/>, <see cref="Descent"/>, <see cref="LineGap"/>, <see cref="TextHeight"/> and <see cref="TextWidth"/> which map to the same field of <see cref="MeasureResult"/>.
/// </summary>
/// <param name="MeasureResult">Result from measuring text.</param>
/// <param name="CharacterStyle">Character style in relation to the text.</param>
/// <param name="BaselineOffset">Difference between the previous chunk and this one.</param>
public sealed record ChunkStyle(TextMeasureResult MeasureResult, CharacterStyle CharacterStyle, double BaselineOffset)
{
    /// <summary>
    /// These forward to MeasureResult and CharacterStyle and hold no state of their own, so record
    /// equality compares only the three constructor values.
    /// </summary>
    public double Ascent => MeasureResult.Ascent;

    public double Descent => MeasureResult.Descent;

    public double LineGap => MeasureResult.LineGap;

    public double TextHeight => MeasureResult.TextHeight;

    public double TextWidth => MeasureResult.TextWidth;

    public ImmutableFont Font => CharacterStyle.Font;

    public Color Color => CharacterStyle.Color;

    public BaselineAlignment BaselineAlignment => CharacterStyle.BaselineAlignment;
}
