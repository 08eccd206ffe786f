/*
 * Defines how table page objects are upgraded: each upgrade turns on one ObjectVersionFlag, either
 * on the table's own version or on its structure's version. UpgradeTable groups upgrades by the
 * version they act on. TableObjectUpgrading keeps two such tables, one checked against
 * pageObject.Version and one against pageObject.Structure.Version, and offers each upgrade whose
 * flag is not yet enabled. A flag counts as supported if an upgrade in its table sets it or it was
 * added as obsolete, and support checks use that set. Each upgrade returns its input unchanged
 * when its flag is already on, so applying one twice is harmless.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Upgrades
{
    public sealed class TableObjectUpgrading : IPageObjectUpgrading<TableObject>
    {
        /// <summary>
        /// Holds upgrades that act on the structure's version rather than the table's. They must
        /// stay in this table, because GetAvailableUpgrades checks them against
        /// pageObject.Structure.Version.
        /// </summary>
        private readonly UpgradeTable _structureUpgrades;

        private readonly UpgradeTable _upgrades;

        public TableObjectUpgrading()
        {
            // AddParagraphSpacing is listed as obsolete. It joins SupportedFlags, so a table with
            // it enabled passes the support check, but this table never offers an upgrade for it.
            _upgrades = UpgradeTable.Create([
                new TableObjectPrioritizeTextAlignmentOverMarginUpgrade(),
                new TableObjectSvgUpgrade(),
                new TableObjectShorterBulletSpacingUpgrade(),
                new TableObjectTextAlignmentFromDataUpgrade()
            ]).AddObsoleteFlags(ObjectVersionFlag.AddParagraphSpacing);

            _structureUpgrades = UpgradeTable.Create([
                new TableStructureSortFixedHeadersAndFooters(),
                new TableStructureVisibilityFromData(),
            ]);
        }

        /// <summary>
        /// True when either version reports flags outside its table's supported set. The table
        /// version is checked first, and the structure check is skipped if that already returns
        /// true.
        /// </summary>
        public bool AnyUnsupportedFlagsEnabled(TableObject pageObject) =>
            pageObject.Version.AnyUnsupportedFlagsEnabled(_upgrades.SupportedFlags) ||
            pageObject.Structure.Version.AnyUnsupportedFlagsEnabled(_structureUpgrades.SupportedFlags);

        /// <summary>
        /// Table upgrades come before structure upgrades, each group in table order. For example, a
        /// table with only RenderSvg enabled and a structure with no flags yields the three other
        /// table upgrades, followed by both structure upgrades. The filtering runs when the result
        /// is enumerated.
        /// </summary>
        public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(TableObject pageObject)
        {
            var forTable = _upgrades.GetAvailableUpgrades(pageObject.Version);
            var forStructure = _structureUpgrades.GetAvailableUpgrades(pageObject.Structure.Version);
            return forTable.Concat(forStructure);
        }
    }
    public sealed class TableObjectShorterBulletSpacingUpgrade : PageObjectObjectUpgradeBase<TableObject>
    {
        public override string FeatureFlag => null!;
        public override string Info => "Grunt now has smaller default bullet spacing between the bullet and the text. It looks nicer, but if you perform this upgrade it may move your text slightly and alter where your text breaks happen.";

        public override string Name => "Shorter bullet spacing";

        public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.ShorterBulletSpacing;

        /// <summary>
        /// Returns the same instance when the flag is already set; otherwise returns a copy with
        /// ShorterBulletSpacing enabled on the table version.
        /// </summary>
        public override TableObject Upgrade(TableObject pageObject)
        {
            var version = pageObject.Version;
            if (version.IsEnabled(ObjectVersionFlag.ShorterBulletSpacing))
                return pageObject;
            return pageObject.WithVersion(version.Enable(ObjectVersionFlag.ShorterBulletSpacing));
        }
    }
    public sealed class TableStructureVisibilityFromData : PageObjectObjectUpgradeBase<TableObject>
    {
        public override string FeatureFlag => null!;
        public override string Info => "Excel supports hiding of rows and columns. This upgrade will tell Grunt use Excel's visibility states for rows and columns and reflect it in the Visual Grid by default.";

        public override string Name => "Row and Column visibility state from Excel";

        public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.VisibilityFromData;

        /// <summary>
        /// Acts on the structure version, not the table version. If Structure is not a Structure
        /// instance, the table is returned as it is and the flag stays off, so the upgrade is still
        /// offered.
        /// </summary>
        public override TableObject Upgrade(TableObject pageObject)
        {
            if (pageObject.Structure is not Structure structure)
                return pageObject;
            var structureVersion = structure.Version;
            if (structureVersion.IsEnabled(ObjectVersionFlag.VisibilityFromData))
                return pageObject;
            structureVersion = structureVersion.Enable(ObjectVersionFlag.VisibilityFromData);
            structure = structure.WithVersion(structureVersion);
            return pageObject.WithStructure(structure);
        }
    }
    public sealed class TableStructureSortFixedHeadersAndFooters : PageObjectObjectUpgradeBase<TableObject>
    {
        public override string FeatureFlag => "SortFixedHeadersFooters";
        public override string Info => "Grunt sorts Visual Grids by moving Header rows to the top, and Footer rows to the bottom. This upgrade change the behavior to keep such rows in place and sort everything else between them, which is slightly more natural";

        public override string Name => "Fixed sorting of headers";

        public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.SortFixedHeadersFooters;

        /// <summary>
        /// Works like the visibility upgrade: it sets SortFixedHeadersFooters on a copy of the
        /// structure and swaps that structure into the table.
        /// </summary>
        public override TableObject Upgrade(TableObject pageObject)
        {
            if (pageObject.Structure is not Structure structure)
                return pageObject;
            var structureVersion = structure.Version;
            if (structureVersion.IsEnabled(ObjectVersionFlag.SortFixedHeadersFooters))
                return pageObject;
            structureVersion = structureVersion.Enable(ObjectVersionFlag.SortFixedHeadersFooters);
            structure = structure.WithVersion(structureVersion);
            return pageObject.WithStructure(structure);
        }
    }
    public sealed class TableObjectPrioritizeTextAlignmentOverMarginUpgrade : PageObjectObjectUpgradeBase<TableObject>
    {
        public override string FeatureFlag => null!;
        public override string Info => "Grunt has prioritized margins over text alignment, often resulting in text alignment not being respected. This has created confusion for some users. We looked at it and agreed. This upgrade shifts the priority over from margins to text alignment. If you've used a lot of text alignment and margins, this upgrade might change what your Visual Grid looks like a bit.";

        public override string Name => "Prioritize text alignment";

        public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.PrioritizeTextAlignmentOverMargin;

        /// <summary>
        /// Only turns on the flag on the table version; no table content is changed here.
        /// </summary>
        public override TableObject Upgrade(TableObject pageObject)
        {
            var version = pageObject.Version;
            if (version.IsEnabled(ObjectVersionFlag.PrioritizeTextAlignmentOverMargin))
                return pageObject;
            return pageObject.WithVersion(version.Enable(ObjectVersionFlag.PrioritizeTextAlignmentOverMargin));
        }
    }

    public sealed class TableObjectAddParagraphSpacingUpgrade : PageObjectObjectUpgradeBase<TableObject>
    {
        public override string FeatureFlag => null!;
        public override string Info => "This upgrade changes Grunt's default paragraph spacing to 6px. It looks nicer, but it will move your text a bit.";

        public override string Name => "Add paragraph spacing";

        public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.AddParagraphSpacing;

        /// <summary>
        /// Like the others, it returns a table that already has AddParagraphSpacing enabled
        /// unchanged.
        /// </summary>
        public override TableObject Upgrade(TableObject pageObject)
        {
            var version = pageObject.Version;
            if (version.IsEnabled(ObjectVersionFlag.AddParagraphSpacing))
                return pageObject;
            return pageObject.WithVersion(version.Enable(ObjectVersionFlag.AddParagraphSpacing));
        }
    }
    public sealed class TableObjectSvgUpgrade : PageObjectObjectUpgradeBase<TableObject>
    {
        public override string FeatureFlag => "RenderSvg";
        public override string Info => "Scalable Vector Graphics (SVG) is a more modern and well-supported vector graphcs format than the older EMF format that your grunt is currently rendered with. SVG has several advantages over EMF; it's faster, gives crisper rendering and is more ubiquitously supported. It also tends to look better when you export to PDF. You may see some very slight changes after upgrade.";

        public override string Name => "Upgrade to SVG";

        public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.RenderSvg;

        /// <summary>
        /// Unlike the flag-only upgrades, this one first migrates chart modifier line thickness
        /// through TableObjectMigrator and then enables RenderSvg on the migrated copy. The early
        /// return keeps a table that already has the flag from being migrated again.
        /// </summary>
        public override TableObject Upgrade(TableObject pageObject)
        {
            var version = pageObject.Version;
            if (version.IsEnabled(ObjectVersionFlag.RenderSvg))
                return pageObject;

            return TableObjectMigrator.MigrateChartModifiersLineThicknessForSvg(pageObject)
                .WithVersion(version.Enable(ObjectVersionFlag.RenderSvg));
        }
    }
    public sealed class TableObjectTextAlignmentFromDataUpgrade : PageObjectObjectUpgradeBase<TableObject>
    {
        public override string FeatureFlag => "AdvancedStyleImports";
        public override string Info => "This upgrade will apply text alignment from Excel data when you import styles from Excel.";

        public override string Name => "Apply text alignment from Excel";

        public override ObjectVersionFlag ObjectVersionFlag => ObjectVersionFlag.TextAlignmentFromData;
        /// <summary>
        /// Flag-only upgrade on the table version, which returns the input when
        /// TextAlignmentFromData is already on.
        /// </summary>
        public override TableObject Upgrade(TableObject pageObject)
        {
            var version = pageObject.Version;
            if (version.IsEnabled(ObjectVersionFlag.TextAlignmentFromData))
                return pageObject;
            return pageObject.WithVersion(version.Enable(ObjectVersionFlag.TextAlignmentFromData));
        }
    }
    /// <summary>
    /// Ordered list of upgrades plus flags kept only for support checks. The constructor derives
    /// SupportedFlags once from both, and instances are not changed afterwards.
    /// </summary>
    public sealed class UpgradeTable
    {
        private readonly ImmutableArray<ObjectVersionFlag> _removedFlags;
        private readonly ImmutableArray<IPageObjectUpgrade> _upgrades;

        /// <summary>
        /// Starts with no obsolete flags. The params collection lets callers pass the upgrades as a
        /// collection expression.
        /// </summary>
        public static UpgradeTable Create(params ImmutableArray<IPageObjectUpgrade> upgrades) => new(upgrades, []);

        public UpgradeTable(ImmutableArray<IPageObjectUpgrade> upgrades, ImmutableArray<ObjectVersionFlag> removedFlags)
        {
            _upgrades = upgrades;
            _removedFlags = removedFlags;
            // For the table upgrades above, the four upgrade flags plus the obsolete
            // AddParagraphSpacing mean five flags are passed to ObjectVersion.Create.
            var supportedFlags = _upgrades.Select(x => x.ObjectVersionFlag).Concat(_removedFlags).ToArray();
            SupportedFlags = ObjectVersion.Create(supportedFlags);
        }

        public ObjectVersion SupportedFlags { get; }

        /// <summary>
        /// Returns a new table with the flags appended and SupportedFlags recomputed. The receiver
        /// keeps its old flags, because ImmutableArray.AddRange returns a new array.
        /// </summary>
        public UpgradeTable AddObsoleteFlags(params ReadOnlySpan<ObjectVersionFlag> flags) => new(_upgrades, _removedFlags.AddRange(flags));

        /// <summary>
        /// Yields upgrades lazily in table order and skips those whose flag the given version
        /// already has enabled. Obsolete flags never produce an upgrade.
        /// </summary>
        public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(ObjectVersion version)
        {
            foreach (var u in _upgrades)
            {
                if (version.IsEnabled(u.ObjectVersionFlag))
                    continue;
                yield return u;
            }
        }
    }
}
