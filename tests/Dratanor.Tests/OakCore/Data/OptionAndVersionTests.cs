/*
 * Checks IconRepository lookups by icon key and the conversion of legacy keys into icon keys. It
 * also checks how an ObjectVersion flag set decides whether a saved object uses a flag the running
 * program does not support.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.OptionProviders;
using Xunit;

namespace Dratanor.Tests.OakCore.Data;

public sealed class OptionAndVersionTests
{
    [Fact]
    public void The_icons_the_program_suggests_resolve_and_unknown_icons_do_not()
    {
        var repository = IconRepository.Instance;

        // Success (5), negative (7), fallback (55) and status (145) icons, and the empty icon.
        foreach (var index in new[] { 0, 5, 7, 55, 145 })
        {
            // ValidateReference only reports whether the key is present. ResolveReference returns
            // the icon whose key has the same index.
            Assert.True(repository.ValidateReference(IconKey.FromIndex(index)));
            Assert.Equal(index, repository.ResolveReference(IconKey.FromIndex(index)).Key.Index);
        }

        // The None icon carries the repository's default key.
        Assert.Equal(IconRepository.DefaultKey, IconRepository.None.Key);
        // Index 4 is absent from the repository. Validation and TryGetIndex report false, while
        // ResolveReference throws KeyNotFoundException.
        Assert.False(repository.ValidateReference(IconKey.FromIndex(4)));
        Assert.False(repository.TryGetIndex(IconKey.FromIndex(4), out _));
        Assert.Throws<KeyNotFoundException>(() => repository.ResolveReference(IconKey.FromIndex(4)));
    }

    [Fact]
    public void A_legacy_icon_key_becomes_the_icon_of_the_same_number()
    {
        // The integer carries over unchanged: legacy key 145 becomes icon index 145.
        Assert.Equal(IconKey.FromIndex(145), IconKey.FromLegacyKey(Key.FromInt32(145)));
    }

    [Fact]
    public void A_version_with_a_flag_the_program_does_not_know_is_unsupported()
    {
        // supported lists the flags this program knows; saved has only RenderSvg enabled.
        var supported = ObjectVersion.Create(ObjectVersionFlag.RenderSvg, ObjectVersionFlag.LocalizedWeeks);
        var saved = ObjectVersion.Empty.Enable(ObjectVersionFlag.RenderSvg);

        Assert.True(saved.IsEnabled(ObjectVersionFlag.RenderSvg));
        Assert.False(saved.IsEnabled(ObjectVersionFlag.LocalizedWeeks));
        Assert.False(saved.AnyUnsupportedFlagsEnabled(supported));
        // VisibilityFromData lies outside supported, so enabling it makes the check report true.
        Assert.True(saved.Enable(ObjectVersionFlag.VisibilityFromData).AnyUnsupportedFlagsEnabled(supported));
        // The Enable call above left saved unchanged, and saved equals a version built from the
        // same single flag, so versions compare by their flags.
        Assert.Equal(saved, ObjectVersion.Create(ObjectVersionFlag.RenderSvg));
    }
}
