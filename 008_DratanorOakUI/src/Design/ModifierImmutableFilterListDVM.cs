/*
 * Supplies fixed sample data for an "Included" filter list: a label, tooltip, automation id,
 * empty-list placeholder and a list of references. The base class exposes a get-only list that
 * subclasses fill through AddFilter in their constructors. The three sealed variants hold one, two
 * and three entries respectively.
 */
using System.Collections.Generic;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Design
{
    public class ModifierImmutableFilterListDVM
    {
        /// <summary>
        /// The list is created once per instance and never replaced, so only its contents vary
        /// between the variants.
        /// </summary>
        public List<ReferenceDVM> Filters { get; } = new List<ReferenceDVM>();

        public string ActionTooltip => "Include a target for this rule";

        public string AutomationId => "IncludedTarget";

        public string EmptyPlaceholder => "Everything";

        public string Label => "Included";

        /// <summary>
        /// Each entry pairs a display name with an icon. Entries keep the order in which
        /// constructors add them.
        /// </summary>
        protected void AddFilter(string name, AbstractIcons icon) => Filters.Add(new ReferenceDVM(name, icon));
    }

    public sealed class ModifierImmutableFilterListDVM1 : ModifierImmutableFilterListDVM
    {
        public ModifierImmutableFilterListDVM1()
        {
            // One-entry variant.
            AddFilter("Negative values", AbstractIcons.Math);
        }
    }

    public sealed class ModifierImmutableFilterListDVM2 : ModifierImmutableFilterListDVM
    {
        public ModifierImmutableFilterListDVM2()
        {
            // Two-entry variant: a column and a row reference.
            AddFilter("Column 1", AbstractIcons.DataColumn);
            AddFilter("Row 2", AbstractIcons.DataRow);
        }
    }

    public sealed class ModifierImmutableFilterListDVM3 : ModifierImmutableFilterListDVM
    {
        public ModifierImmutableFilterListDVM3()
        {
            // Three-entry variant.
            AddFilter("Postive values", AbstractIcons.AddCircle);
            AddFilter("Specific cells", AbstractIcons.DataTypeCell);
            AddFilter("Empty", AbstractIcons.Close);
        }
    }
}
