/*
 * Exposes a fixed list of blending modes as selectable options, each keyed by its BlendingMode
 * enum value and named after the mode it wraps. The static constructor builds the list once, loads
 * it into the one shared provider instance, and picks out the copy and alpha entries for the
 * Default and AlphaBlending shortcuts. Create hands back that same instance on every call rather
 * than building a new provider.
 */
using Dratanor.Library.BlendingModes;
using Dratanor.Library.Serializable.References;
using Dratanor.Dynamic;
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.OptionProviders
{
    /// <summary>
    /// Pairs an option key with a blending mode implementation. The displayed Name is taken from
    /// the wrapped mode.
    /// </summary>
    public sealed class BlendingOption : Option
    {
        public BlendingOption(
            Key id,
            IBlendingMode blendingMode) : base(id)
        {
            this._blendingMode = blendingMode;
        }

        public IBlendingMode BlendingMode
        {
            get { return this._blendingMode; }
        }

        public override string Name
        {
            get { return this._blendingMode.Name; }
        }

        private readonly IBlendingMode _blendingMode;
    }

    public sealed class BlendingOptionProvider : OptionProviderBase<BlendingOption>
    {
        public static BlendingOption AlphaBlending { get; }

        public static Key DefaultKey
        {
            // Reads from Default, so this is the key built from BlendingMode.Copy.
            get { return Default.ID; }
        }

        public static BlendingOption Default { get; }

        public static BlendingOptionProvider Create()
        {
            return s_instance;
        }

        static BlendingOptionProvider()
        {
            // Each key is the integer value of the matching enum member, so a key depends on the
            // enum value and not on the entry's position in this list.
            var options = ImmutableArray.Create(
                new BlendingOption(Key.FromInt32((int)BlendingMode.Copy), new CopyBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Alpha), new AlphaBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Add), new AddBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Average), new AverageBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.ColorBurn), new ColorBurnBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.ColorDodge), new ColorDodgeBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Darken), new DarkenBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Difference), new DifferenceBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Exclusion), new ExclusionBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.HardLight), new HardLightBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Lighten), new LightenBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.LinearBurn), new LinearBurnBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.LinearLight), new LinearLightBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Luminosity), new LuminosityBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Multiply), new MultiplyBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Overlay), new OverlayBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.PinLight), new PinLightBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Screen), new ScreenBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.SoftLight), new SoftLightBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.Subtract), new SubtractBlendingMode()),
                new BlendingOption(Key.FromInt32((int)BlendingMode.VividLight), new VividLightBlendingMode()));

            // The instance is created and filled inside the static constructor, before any static
            // member can be read, so callers of Create, Default or AlphaBlending always see a
            // populated provider.
            s_instance = new BlendingOptionProvider();
            s_instance.Update(options);

            // Default and AlphaBlending are taken by index, so the first two entries must stay
            // Copy and Alpha. Reordering the list would change both shortcuts without any error.
            Default = options[0];
            AlphaBlending = options[1];
        }

        private static readonly BlendingOptionProvider s_instance;
    }
}
