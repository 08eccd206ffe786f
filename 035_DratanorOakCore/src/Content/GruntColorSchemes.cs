/*
 * Builds a fixed catalog of named color schemes once, when the type is first used, and exposes
 * each one as a read-only static property. Each scheme combines three things: a key made by
 * passing a hard-coded Guid to ResourceItemKey.Create, a display name, and its colors. Palette
 * schemes collect six colors in an ImmutableArray builder and wrap them in a CustomColorScheme.
 * Gradient schemes list color stops with positions from 0 to 1 and wrap them in a
 * GradientColorScheme. The static constructor sets all state, and nothing changes it afterwards.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Content;

/// <summary>
/// Holds no instance state. Reading any property triggers the static constructor, so the first
/// access already sees every scheme fully built.
/// </summary>
public static class GruntColorSchemes
{
    // Keys

    private static readonly Guid s_blue2Key;
    /// <summary>
    /// Each Guid field backs exactly one scheme's ResourceItemKey. The key is built from a literal,
    /// so every run produces the same key. Display names repeat between palette and gradient
    /// schemes ("Cool", "Warm", "Neon", "Spring"), so these distinct Guids are what tell such pairs
    /// apart.
    /// </summary>
    private static readonly Guid s_blueKey;
    private static readonly Guid s_colorful1Key;
    private static readonly Guid s_colorful2Key;
    private static readonly Guid s_colorful3Key;
    private static readonly Guid s_colorful4Key;
    private static readonly Guid s_coolKey;
    private static readonly Guid s_darkKey;
    private static readonly Guid s_gradientCoolKey;
    private static readonly Guid s_gradientGreyscale;
    private static readonly Guid s_gradientJetKey;
    private static readonly Guid s_gradientNeonKey;
    private static readonly Guid s_gradientParulaKey;
    private static readonly Guid s_gradientSpringKey;
    private static readonly Guid s_gradientWarmKey;
    private static readonly Guid s_grayKey;
    private static readonly Guid s_greenKey;
    private static readonly Guid s_neonKey;
    private static readonly Guid s_orangeKey;
    private static readonly Guid s_springKey;
    private static readonly Guid s_warmKey;
    private static readonly Guid s_yellowKey;

    /// <summary>
    /// These properties have getters only, so they can be assigned only in the static constructor
    /// below. After type initialization they keep the same scheme instances for the life of the
    /// process.
    /// </summary>
    public static IResourceColorScheme Colorful1 { get; }
    public static IResourceColorScheme Colorful2 { get; }
    public static IResourceColorScheme Colorful3 { get; }
    public static IResourceColorScheme Colorful4 { get; }
    public static IResourceColorScheme Cool { get; }
    public static IResourceColorScheme GradientCool { get; }
    public static IResourceColorScheme GradientGreyscale { get; }
    public static IResourceColorScheme GradientJet { get; }
    public static IResourceColorScheme GradientNeon { get; }
    public static IResourceColorScheme GradientParula { get; }
    public static IResourceColorScheme GradientSpring { get; }
    public static IResourceColorScheme GradientWarm { get; }
    public static IResourceColorScheme MonoBlue2 { get; }
    public static IResourceColorScheme MonoBlue { get; }
    public static IResourceColorScheme MonoDark { get; }
    public static IResourceColorScheme MonoGray { get; }
    public static IResourceColorScheme MonoGreen { get; }
    public static IResourceColorScheme MonoOrange { get; }
    public static IResourceColorScheme MonoYellow { get; }
    public static IResourceColorScheme Neon { get; }
    public static IResourceColorScheme Spring { get; }
    public static IResourceColorScheme Warm { get; }

    /// <summary>
    /// Runs once per process, before the first member access. If any Guid.Parse here throws
    /// FormatException, the runtime wraps it in a TypeInitializationException, and every later use
    /// of the type fails as well. Any literal edited in this block must therefore stay a
    /// well-formed Guid.
    /// </summary>
    static GruntColorSchemes()
    {
        // Guids

        s_blue2Key = Guid.Parse("ab704a4e-15fa-49a5-bc5b-6a18d4573368");
        s_blueKey = Guid.Parse("65a05ca2-94f4-4106-970f-828786d5aad9");
        s_colorful1Key = Guid.Parse("1893e257-5fae-47d0-ba0f-afbde885bc70");
        s_colorful2Key = Guid.Parse("4c3e8e45-e8e0-4f2d-b574-ba643b909288");
        s_colorful3Key = Guid.Parse("73753e8a-3d87-4c6b-a41a-bd0a3a346cf7");
        s_colorful4Key = Guid.Parse("06d3daf1-5e31-4f6e-b0b0-7b46dcca1cd3");
        s_coolKey = Guid.Parse("b3146de6-8d34-4317-b884-bc681fa6e32a");
        s_darkKey = Guid.Parse("e9d92fad-0c8b-4c23-9b0c-dcc2008da10c");
        s_gradientCoolKey = Guid.Parse("bb9c34bc-88bd-4296-aa4b-fe756b1f631a");
        s_gradientGreyscale = Guid.Parse("d3868103-358f-43d7-9e3b-054547dd7630");
        s_gradientJetKey = Guid.Parse("01abb85a-7261-4278-9f04-082c62e1ea36");
        s_gradientNeonKey = Guid.Parse("0dec4a67-f00c-4d69-a0da-8d8b71b3d0b7");
        s_gradientParulaKey = Guid.Parse("c20bc761-780a-4f7b-9bac-98eab5711624");
        s_gradientSpringKey = Guid.Parse("e5793065-bc3a-408a-8636-8a6bab7820fa");
        s_gradientWarmKey = Guid.Parse("f95db7e8-8b19-4114-98c7-0ae9fa9bb04b");
        s_grayKey = Guid.Parse("53fd4cf3-2951-4a1b-9e3d-056144bdbaba");
        s_greenKey = Guid.Parse("48283125-840c-40cb-8d36-1d23162fe1a8");
        s_neonKey = Guid.Parse("150a6a97-520c-478b-bdd0-21e282850be5");
        s_orangeKey = Guid.Parse("074ddab8-4cfc-44c9-bdb2-786cec865c15");
        s_springKey = Guid.Parse("ef9716df-7215-4a1d-bca9-63dd833b6ba1");
        s_warmKey = Guid.Parse("9c4cdb92-8902-46dd-a59b-98bd094ad3d6");
        s_yellowKey = Guid.Parse("1622f12b-3cd4-48c0-a76e-a2f5c160598b");

        // The builder capacity of 6 must equal the number of colors added. MoveToImmutable throws
        // InvalidOperationException when Count differs from Capacity. For example, adding a
        // seventh color without changing 6 to 7 makes this constructor throw. MoveToImmutable also
        // empties the builder, so each palette uses its own builder.
        var coolPalette = ImmutableArray.CreateBuilder<Color>(6);
        coolPalette.Add(Color.FromRgb(190, 224, 204));
        coolPalette.Add(Color.FromRgb(112, 195, 208));
        coolPalette.Add(Color.FromRgb(65, 157, 197));
        coolPalette.Add(Color.FromRgb(49, 107, 167));
        coolPalette.Add(Color.FromRgb(34, 59, 137));
        coolPalette.Add(Color.FromRgb(21, 30, 94));

        // The palette runs from light (190, 224, 204) to dark (21, 30, 94), and the scheme
        // receives the colors in exactly this order.
        Cool = new CustomColorScheme(ResourceItemKey.Create(s_coolKey), "Cool", coolPalette.MoveToImmutable());


        // Like Cool, this palette goes from light to dark. It starts at pale yellow (253, 235,
        // 115) and ends at dark brown (106, 58, 45).
        var warmColors = ImmutableArray.CreateBuilder<Color>(6);
        warmColors.Add(Color.FromRgb(253, 235, 115));
        warmColors.Add(Color.FromRgb(246, 193, 91));
        warmColors.Add(Color.FromRgb(237, 148, 69));
        warmColors.Add(Color.FromRgb(230, 103, 49));
        warmColors.Add(Color.FromRgb(184, 74, 41));
        warmColors.Add(Color.FromRgb(106, 58, 45));

        Warm = new CustomColorScheme(ResourceItemKey.Create(s_warmKey), "Warm", warmColors.MoveToImmutable());

        // Six colors, again stored from the lightest (246, 181, 164) to the darkest (58, 19, 83).
        var neonColors = ImmutableArray.CreateBuilder<Color>(6);
        neonColors.Add(Color.FromRgb(246, 181, 164));
        neonColors.Add(Color.FromRgb(235, 117, 144));
        neonColors.Add(Color.FromRgb(200, 72, 138));
        neonColors.Add(Color.FromRgb(135, 46, 147));
        neonColors.Add(Color.FromRgb(88, 29, 127));
        neonColors.Add(Color.FromRgb(58, 19, 83));

        Neon = new CustomColorScheme(ResourceItemKey.Create(s_neonKey), "Neon", neonColors.MoveToImmutable());

        // The Mono palettes reverse the direction used above. Each one starts with its darkest
        // shade and lightens step by step. Here blue goes from (47, 82, 143) to (192, 201, 228).
        var monoBlue = ImmutableArray.CreateBuilder<Color>(6);
        monoBlue.Add(Color.FromRgb(47, 82, 143));
        monoBlue.Add(Color.FromRgb(57, 96, 167));
        monoBlue.Add(Color.FromRgb(64, 109, 187));
        monoBlue.Add(Color.FromRgb(109, 137, 203));
        monoBlue.Add(Color.FromRgb(158, 173, 216));
        monoBlue.Add(Color.FromRgb(192, 201, 228));

        // The display name passed here is "Blue", not the property name MonoBlue. The same pattern
        // holds for the other Mono schemes.
        MonoBlue = new CustomColorScheme(ResourceItemKey.Create(s_blueKey), "Blue", monoBlue.MoveToImmutable());

        var monoOrange = ImmutableArray.CreateBuilder<Color>(6);
        monoOrange.Add(Color.FromRgb(174, 90, 33));
        monoOrange.Add(Color.FromRgb(202, 106, 40));
        monoOrange.Add(Color.FromRgb(226, 119, 46));
        monoOrange.Add(Color.FromRgb(239, 145, 100));
        monoOrange.Add(Color.FromRgb(243, 178, 154));
        monoOrange.Add(Color.FromRgb(246, 204, 190));

        MonoOrange = new CustomColorScheme(ResourceItemKey.Create(s_orangeKey), "Orange", monoOrange.MoveToImmutable());

        // All three channels are equal in each entry, so every color is a neutral gray. Values
        // rise in steps of about 20, from 120 to 216.
        var monoGray = ImmutableArray.CreateBuilder<Color>(6);
        monoGray.Add(Color.FromRgb(120, 120, 120));
        monoGray.Add(Color.FromRgb(140, 140, 140));
        monoGray.Add(Color.FromRgb(157, 157, 157));
        monoGray.Add(Color.FromRgb(177, 177, 177));
        monoGray.Add(Color.FromRgb(198, 198, 198));
        monoGray.Add(Color.FromRgb(216, 216, 216));

        MonoGray = new CustomColorScheme(ResourceItemKey.Create(s_grayKey), "Gray", monoGray.MoveToImmutable());

        // The first three shades keep blue at 0. The lighter three reach red 255 and raise green
        // and blue to lighten toward cream.
        var monoYellow = ImmutableArray.CreateBuilder<Color>(6);
        monoYellow.Add(Color.FromRgb(188, 140, 0));
        monoYellow.Add(Color.FromRgb(218, 164, 0));
        monoYellow.Add(Color.FromRgb(243, 183, 0));
        monoYellow.Add(Color.FromRgb(255, 200, 89));
        monoYellow.Add(Color.FromRgb(255, 214, 149));
        monoYellow.Add(Color.FromRgb(255, 226, 188));

        MonoYellow = new CustomColorScheme(ResourceItemKey.Create(s_yellowKey), "Yellow", monoYellow.MoveToImmutable());

        // This is a second blue ramp with its own key and the name "Blue2". It is slightly more
        // cyan than MonoBlue and also runs from dark (65, 113, 156) to light (196, 213, 235).
        var monoBlue2 = ImmutableArray.CreateBuilder<Color>(6);
        monoBlue2.Add(Color.FromRgb(65, 113, 156));
        monoBlue2.Add(Color.FromRgb(76, 132, 182));
        monoBlue2.Add(Color.FromRgb(86, 148, 203));
        monoBlue2.Add(Color.FromRgb(122, 169, 218));
        monoBlue2.Add(Color.FromRgb(164, 192, 227));
        monoBlue2.Add(Color.FromRgb(196, 213, 235));

        MonoBlue2 = new CustomColorScheme(ResourceItemKey.Create(s_blue2Key), "Blue2", monoBlue2.MoveToImmutable());

        // The green ramp follows the same dark-to-light layout as the other Mono palettes, from
        // (80, 126, 50) to (201, 219, 193).
        var monoGreen = ImmutableArray.CreateBuilder<Color>(6);
        monoGreen.Add(Color.FromRgb(80, 126, 50));
        monoGreen.Add(Color.FromRgb(95, 147, 59));
        monoGreen.Add(Color.FromRgb(107, 165, 67));
        monoGreen.Add(Color.FromRgb(136, 183, 110));
        monoGreen.Add(Color.FromRgb(172, 202, 158));
        monoGreen.Add(Color.FromRgb(201, 219, 193));

        MonoGreen = new CustomColorScheme(ResourceItemKey.Create(s_greenKey), "Green", monoGreen.MoveToImmutable());

        // These are all neutral grays, but unlike the other Mono palettes they are not stored from
        // dark to light (95, 179, 137, 33, 218, 170). The scheme receives them in exactly this
        // order.
        var monoDark = ImmutableArray.CreateBuilder<Color>(6);
        monoDark.Add(Color.FromRgb(95, 95, 95));
        monoDark.Add(Color.FromRgb(179, 179, 179));
        monoDark.Add(Color.FromRgb(137, 137, 137));
        monoDark.Add(Color.FromRgb(33, 33, 33));
        monoDark.Add(Color.FromRgb(218, 218, 218));
        monoDark.Add(Color.FromRgb(170, 170, 170));

        MonoDark = new CustomColorScheme(ResourceItemKey.Create(s_darkKey), "Dark", monoDark.MoveToImmutable());

        // Six distinct hues. Colorful2 through Colorful4 reuse some of these exact values:
        // 68,114,196 and 91,155,213 for blue, 237,125,49 for orange, 255,192,0 for gold, and
        // 112,173,71 for green.
        var colorful1 = ImmutableArray.CreateBuilder<Color>(6);
        colorful1.Add(Color.FromRgb(68, 114, 196));
        colorful1.Add(Color.FromRgb(237, 125, 49));
        colorful1.Add(Color.FromRgb(165, 165, 165));
        colorful1.Add(Color.FromRgb(255, 192, 0));
        colorful1.Add(Color.FromRgb(91, 155, 213));
        colorful1.Add(Color.FromRgb(112, 173, 71));

        Colorful1 = new CustomColorScheme(ResourceItemKey.Create(s_colorful1Key), "Colorful1", colorful1.MoveToImmutable());

        // The first three entries are the blue and gray colors from Colorful1. The last three are
        // darker variants of the same hue family, for example (38, 68, 120) next to (68, 114,
        // 196).
        var colorful2 = ImmutableArray.CreateBuilder<Color>(6);
        colorful2.Add(Color.FromRgb(68, 114, 196));
        colorful2.Add(Color.FromRgb(165, 165, 165));
        colorful2.Add(Color.FromRgb(91, 155, 213));
        colorful2.Add(Color.FromRgb(38, 68, 120));
        colorful2.Add(Color.FromRgb(99, 99, 99));
        colorful2.Add(Color.FromRgb(37, 94, 145));

        Colorful2 = new CustomColorScheme(ResourceItemKey.Create(s_colorful2Key), "Colorful2", colorful2.MoveToImmutable());

        // The orange, gold and green from Colorful1 come first. Their darker counterparts follow
        // in the same order: (158, 72, 14), (153, 115, 0) and (67, 104, 43).
        var colorful3 = ImmutableArray.CreateBuilder<Color>(6);
        colorful3.Add(Color.FromRgb(237, 125, 49));
        colorful3.Add(Color.FromRgb(255, 192, 0));
        colorful3.Add(Color.FromRgb(112, 173, 71));
        colorful3.Add(Color.FromRgb(158, 72, 14));
        colorful3.Add(Color.FromRgb(153, 115, 0));
        colorful3.Add(Color.FromRgb(67, 104, 43));

        Colorful3 = new CustomColorScheme(ResourceItemKey.Create(s_colorful3Key), "Colorful3", colorful3.MoveToImmutable());

        // This palette combines green, light blue and gold from Colorful1 with the darker variants
        // already used in Colorful2 and Colorful3: (67, 104, 43), (37, 94, 145) and (153, 115, 0).
        var colorful4 = ImmutableArray.CreateBuilder<Color>(6);
        colorful4.Add(Color.FromRgb(112, 173, 71));
        colorful4.Add(Color.FromRgb(91, 155, 213));
        colorful4.Add(Color.FromRgb(255, 192, 0));
        colorful4.Add(Color.FromRgb(67, 104, 43));
        colorful4.Add(Color.FromRgb(37, 94, 145));
        colorful4.Add(Color.FromRgb(153, 115, 0));

        Colorful4 = new CustomColorScheme(ResourceItemKey.Create(s_colorful4Key), "Colorful4", colorful4.MoveToImmutable());

        // Six greens and teals, stored from the lightest (197, 236, 172) to the darkest (10, 75,
        // 92).
        var spring = ImmutableArray.CreateBuilder<Color>(6);
        spring.Add(Color.FromRgb(197, 236, 172));
        spring.Add(Color.FromRgb(167, 226, 128));
        spring.Add(Color.FromRgb(121, 209, 109));
        spring.Add(Color.FromRgb(56, 183, 118));
        spring.Add(Color.FromRgb(21, 138, 112));
        spring.Add(Color.FromRgb(10, 75, 92));

        Spring = new CustomColorScheme(ResourceItemKey.Create(s_springKey), "Spring", spring.MoveToImmutable());

        // Each stop pairs a color with a position between 0 and 1. This gradient starts at black
        // at 0. It then passes through three colors from the Spring palette in reverse order: the
        // darkest (10, 75, 92) at 0.25, (56, 183, 118) at 0.5, and the lightest (197, 236, 172) at
        // 1.
        var springGradient = ImmutableArray.Create(
                new GradientColorSchemeDataColor(Colors.Black, 0),
                new GradientColorSchemeDataColor(Color.FromRgb(10, 75, 92), 0.25), 
                new GradientColorSchemeDataColor(Color.FromRgb(56, 183, 118), 0.5),
                new GradientColorSchemeDataColor(Color.FromRgb(197, 236, 172), 1)
            )
            ;

        // The display name is "Spring", the same as the palette scheme. Only s_gradientSpringKey
        // distinguishes the two.
        GradientSpring = new GradientColorScheme(ResourceItemKey.Create(s_gradientSpringKey), "Spring", springGradient);

        // The positions are written as fractions of ten. Because 3.5 is a double, 3.5 / 10
        // evaluates to 0.35 and 5.5 / 10 to 0.55, so the stops sit at 0, 0.35, 0.55 and 1.
        var neonGradient = ImmutableArray.Create(
            new GradientColorSchemeDataColor(Colors.Black, 0),
            new GradientColorSchemeDataColor(Color.FromRgb(106, 27, 154), 3.5 / 10), 
            new GradientColorSchemeDataColor(Color.FromRgb(232, 82, 133), 5.5 / 10),
            new GradientColorSchemeDataColor(Color.FromRgb(255, 236, 179), 1)
        );

        GradientNeon = new GradientColorScheme(ResourceItemKey.Create(s_gradientNeonKey), "Neon", neonGradient);

        // The stops sit at 0, 0.15 (1.5 / 10), 0.35 (3.5 / 10) and 1. This gives a short
        // black-to-brown stretch before the orange at (228, 82, 27).
        var warmGradient = ImmutableArray.Create(
            new GradientColorSchemeDataColor(Colors.Black, 0),
            new GradientColorSchemeDataColor(Color.FromRgb(77, 52, 47), 1.5 / 10), 
            new GradientColorSchemeDataColor(Color.FromRgb(228, 82, 27), 3.5 / 10),
            new GradientColorSchemeDataColor(Color.FromRgb(254, 235, 101), 1)
        );

        GradientWarm = new GradientColorScheme(ResourceItemKey.Create(s_gradientWarmKey), "Warm", warmGradient);

        // The stops are at 0, 0.25, 0.55 and 1, moving from black through deep blue (26, 35, 126)
        // and cyan (66, 179, 213) to pale green (220, 237, 200).
        var coolGradient = ImmutableArray.Create(
            new GradientColorSchemeDataColor(Colors.Black, 0),
            new GradientColorSchemeDataColor(Color.FromRgb(26, 35, 126), 0.25), 
            new GradientColorSchemeDataColor(Color.FromRgb(66, 179, 213), 5.5 / 10),
            new GradientColorSchemeDataColor(Color.FromRgb(220, 237, 200), 1)
        );

        GradientCool = new GradientColorScheme(ResourceItemKey.Create(s_gradientCoolKey), "Cool", coolGradient);

        // The 10.0 literal makes 1 / 10.0 a double division that yields 0.1. Written as 1 / 10 it
        // would be integer division and yield 0. The gradient moves from black to near-black (18,
        // 18, 18) over the first tenth and then to white at 1.
        var greyscaleGradient = ImmutableArray.Create(
            new GradientColorSchemeDataColor(Color.FromRgb(0, 0, 0), 0),
            new GradientColorSchemeDataColor(Color.FromRgb(18, 18, 18), 1 / 10.0),
            new GradientColorSchemeDataColor(Color.FromRgb(255, 255, 255), 1)
        );

        GradientGreyscale = new GradientColorScheme(ResourceItemKey.Create(s_gradientGreyscale), "Greyscale", greyscaleGradient);


        // The stops are passed as one bracketed collection expression rather than as separate
        // arguments. The five stops sit at 0, 0.4, 0.6, 0.85 and 1, moving from violet (62, 38,
        // 168) to yellow (249, 251, 21).
        var parulaGradient = ImmutableArray.Create([
            new GradientColorSchemeDataColor(Color.FromRgb(62, 38, 168), 0),
            new GradientColorSchemeDataColor(Color.FromRgb(56, 117, 254), 0.4),
            new GradientColorSchemeDataColor(Color.FromRgb(78, 203, 128), 0.6),
            new GradientColorSchemeDataColor(Color.FromRgb(254, 190, 60), 0.85),
            new GradientColorSchemeDataColor(Color.FromRgb(249, 251, 21), 1)
        ]);
        GradientParula = new GradientColorScheme(ResourceItemKey.Create(s_gradientParulaKey), "Parula", parulaGradient);


        // Seven stops span positions 0 to 1. The stop at 0 is dark blue (0, 0, 143), and the stop
        // at 1 is dark red (124, 1, 1).
        var jetGradient = ImmutableArray.Create([
            new GradientColorSchemeDataColor(Color.FromRgb(0, 0, 143), 0),
            new GradientColorSchemeDataColor(Color.FromRgb(0, 255, 255), 0.4),
            new GradientColorSchemeDataColor(Color.FromRgb(255, 16, 0), 0.8),
            new GradientColorSchemeDataColor(Color.FromRgb(124, 1, 1), 1),
            new GradientColorSchemeDataColor(Color.FromRgb(137, 255, 118), 0.5),
            new GradientColorSchemeDataColor(Color.FromRgb(255, 253, 0), 0.6),
            new GradientColorSchemeDataColor(Color.FromRgb(0, 48, 255), 0.2)
        ]);

        // This is the last assignment in the constructor. Once it completes, all 22 properties
        // hold their schemes and the type is fully initialized.
        GradientJet = new GradientColorScheme(ResourceItemKey.Create(s_gradientJetKey), "Jet", jetGradient);
    }
}
