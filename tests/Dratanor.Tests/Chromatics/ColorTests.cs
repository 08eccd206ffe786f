/*
 * Pins down the Color value type and its helpers. Colours are built by parsing, by name, from a
 * packed int, by interpolation and from HSV, and then compared as values. Any change to channel
 * order, rounding or hex parsing shows up here as a failed comparison.
 */
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.Chromatics;

public class ColorTests
{
    [Fact]
    public void BrushesOfOneColourAreEqualWhicheverWayTheColourWasMade()
    {
        var parsed = new SolidColorBrush(Color.FromString("#FF0000"));
        var named = new SolidColorBrush(Colors.Red);

        Assert.Equal(named, parsed);
        Assert.Equal(named.GetHashCode(), parsed.GetHashCode());
        // Transparent is white with zero alpha, packed as 0x00FFFFFF.
        Assert.Equal(SolidColorBrush.Transparent, new SolidColorBrush(Color.FromPacked(0x00FFFFFF)));
        // default(Color) also has zero alpha but different colour channels, so brush equality
        // compares every channel.
        Assert.NotEqual(SolidColorBrush.Transparent, new SolidColorBrush(default));
    }

    [Fact]
    public void PackedValuesKeepAlphaInTheTopByteAndReadBack()
    {
        // Dense data storage writes (int)color and reads it back with FromPacked.
        var translucent = Color.FromArgb(alpha: 0x80, red: 0x12, green: 0x34, blue: 0x56);
        var opaque = Color.FromRgb(0xE0, 0x30, 0x1E);

        // Packing runs alpha, red, green, blue from the high byte down: 0x80, 0x12, 0x34, 0x56
        // gives 0x80123456.
        Assert.Equal(unchecked((int)0x80123456), (int)translucent);
        Assert.Equal(unchecked((int)0xFFE0301E), (int)opaque);
        Assert.Equal(translucent, Color.FromPacked((int)translucent));
        Assert.Equal(opaque, Color.FromPacked((int)opaque));
    }

    [Fact]
    public void HexWrittenByTheExporterReadsBackAsTheSameColour()
    {
        var color = Color.FromRgb(0x0A, 0x3C, 0x47);

        // Six hex digits carry no alpha and parse back as opaque.
        Assert.Equal(color, Color.FromString($"#{color.R:X2}{color.G:X2}{color.B:X2}"));
        Assert.Equal(color, Color.FromString("#0a3c47"));
        // Eight digits read as alpha first, then red, green and blue.
        Assert.Equal(Color.FromArgb(0x80, 0xFF, 0, 0), Color.FromString("#80FF0000"));
    }

    [Theory]
    [InlineData("#12345")]
    [InlineData("#GG0000")]
    [InlineData("")]
    public void MalformedColourStringsAreRejected(string value)
    {
        // A wrong length, non-hex digits and an empty string each throw FormatException.
        Assert.Throws<FormatException>(() => Color.FromString(value));
    }

    [Fact]
    public void NamedColoursHaveTheirUsualValues()
    {
        Assert.True(Colors.Transparent.IsFullyTransparent);
        // Transparent differs from White only in alpha.
        Assert.Equal(Colors.White, Colors.Transparent.WithA(255));
        // Each named colour is formatted as its packed int in eight hex digits.
        Assert.Equal(
            ["#FF000000", "#FFFFFFFF", "#FF808080", "#FFD3D3D3", "#FFA9A9A9", "#FFFF0000",
             "#FF8B0000", "#FF0000FF", "#FFADD8E6", "#FF00008B", "#FFFFD700"],
            new[] { Colors.Black, Colors.White, Colors.Gray, Colors.LightGray, Colors.DarkGray, Colors.Red,
                    Colors.DarkRed, Colors.Blue, Colors.LightBlue, Colors.DarkBlue, Colors.Gold }
                .Select(c => $"#{(int)c:X8}"));
    }

    [Fact]
    public void HighContrastIsBlackOnLightAndWhiteOnDarkBackgrounds()
    {
        Assert.Equal(Colors.Black, Colors.White.GetHighContrastColor());
        Assert.Equal(Colors.Black, Colors.Gold.GetHighContrastColor());
        Assert.Equal(Colors.White, Colors.Black.GetHighContrastColor());
        Assert.Equal(Colors.White, Colors.DarkBlue.GetHighContrastColor());
        // Green weighs far more than red in lightness: the same level gives opposite answers.
        Assert.Equal(Colors.Black, Color.FromRgb(0, 160, 0).GetHighContrastColor());
        Assert.Equal(Colors.White, Color.FromRgb(160, 0, 0).GetHighContrastColor());
    }

    [Fact]
    public void LerpMovesEveryChannelIncludingAlpha()
    {
        // A quarter of 255 is 63.75, and the result 64 shows the channels are rounded, not
        // truncated.
        Assert.Equal(Color.FromRgb(64, 64, 64), Colors.Black.LerpWithColor(Colors.White, 0.25f));
        // default(Color) has alpha 0, so halfway to Red moves alpha to 128 along with red.
        Assert.Equal(Color.FromArgb(128, 128, 0, 0), default(Color).LerpWithColor(Colors.Red, 0.5f));
        Assert.Equal(Colors.Gold, Colors.Black.LerpWithColor(Colors.Gold, 1f));
    }

    [Fact]
    public void HsvConvertsToRgbAndNegativeHuesWrap()
    {
        // Hashed hues fall anywhere in -359..359, so a negative hue must name the same colour as
        // that hue plus 360.
        Assert.Equal(Color.FromRgb(255, 0, 255), new HsvColor(-60, 1, 1).ToRgbColor());
        Assert.Equal(Color.FromRgb(255, 0, 255), new HsvColor(300, 1, 1).ToRgbColor());
        Assert.Equal(Color.FromRgb(0, 255, 0), new HsvColor(120, 1, 1).ToRgbColor());
        // Hue 30 is halfway from red to yellow: green is 255 × 30/60 = 127.5, rounded to 128.
        Assert.Equal(Color.FromRgb(255, 128, 0), new HsvColor(30, 1, 1).ToRgbColor());
        // Zero saturation gives a grey at the value level: 0.2 × 255 = 51 on every channel.
        Assert.Equal(Color.FromRgb(51, 51, 51), new HsvColor(200, 0, 0.2).ToRgbColor());
    }
}
