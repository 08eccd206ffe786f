/*
 * Builds a cell-domain modifier from an ordered list of data segments and a ModifierCore, both
 * fixed once the object exists. CreateChildNodes turns each segment into a SyntaxNode through
 * CreateChildNode, choosing a text-run data pointer by segment type and reference mode. Apply
 * clears the selected children when that mapping yields no nodes, then raises the package's stack
 * index by one. Changed copies come only from the With methods, and Default is built lazily with a
 * single inherit segment.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Represents a modifier that defines transformation logic to construct a structured data
    ///     string by combining static and dynamic elements.
    /// </summary>
    public sealed class DataModifier : IModifier, IModifiableObject, IModifierGraphicsProducer, ISyntaxModifier
    {
        #region Static & Constants

        /// <summary>
        ///     Provides the singleton instance of the default modifier, representing unmodified data passthrough.
        /// </summary>
        public static DataModifier Default => s_default.Value;

        #endregion
        #region Constructors

        /// <summary>
        /// Neither argument is checked for null here; WithSegments rejects a null list before it
        /// calls this constructor.
        /// </summary>
        private DataModifier(
            ModifierCore modifierCore,
            ImmutableList<IDataSegment> segments)
        {
            ModifierCore = modifierCore;
            Segments = segments;
        }

        #endregion
        #region Interface Implementations

        /// <inheritdoc />
        public FilterDomain AvailableDomains => FilterDomain.Cells;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.Node;

        /// <inheritdoc />
        public ModifierCore ModifierCore { get; }

        #endregion
        #region Public API

        /// <summary>
        ///     Gets the ordered sequence of segments that comprise this modifier.
        /// </summary>
        public ImmutableList<IDataSegment> Segments { get; }

        #endregion
        #region Private Methods

        /// <summary>
        /// Static text becomes a concrete pointer to that text, a manual column or row reference
        /// becomes a partial pointer to the referenced key along that direction, and an automatic
        /// reference or an inherit segment becomes the shared inherit pointer. Any other segment
        /// type, or a reference whose mode is neither Manual nor Automatic, throws
        /// NotSupportedException.
        /// </summary>
        private SyntaxNode CreateChildNode(IDataSegment item, ModifierContextOwner owner) => item switch
        {
            StaticDataSegment static_ => new SyntaxNode(
                new TextRunAnnotation(owner, new ConcreteDataPointer(static_.Text))),

            ColumnReferenceDataSegment { ReferenceKey.Mode: SettingMode.Manual } columnReference =>
                new SyntaxNode(
                    new TextRunAnnotation(
                        owner,
                        new PartialDataPointer(
                            columnReference.ReferenceKey.Value,
                            DimensionDirection.Column))),

            RowReferenceDataSegment { ReferenceKey.Mode: SettingMode.Manual } rowReference =>
                new SyntaxNode(
                    new TextRunAnnotation(
                        owner,
                        new PartialDataPointer(
                            rowReference.ReferenceKey.Value,
                            DimensionDirection.Row))),

            ColumnReferenceDataSegment { ReferenceKey.Mode: SettingMode.Automatic }
                or RowReferenceDataSegment { ReferenceKey.Mode: SettingMode.Automatic }
                or InheritDatSegment =>
                new SyntaxNode(
                    new TextRunAnnotation(owner, InheritDataPointer.Instance)),

            _ => throw new NotSupportedException($"Unsupported item type: {item.GetType()}")
        };

        private ImmutableList<SyntaxNode> CreateChildNodes(ModifierContextOwner owner)
        {
            // An empty segment list returns an empty result without creating a builder.
            if (Segments.Count == 0)
            {
                return [];
            }

            var builder = ImmutableList.CreateBuilder<SyntaxNode>();

            // Output keeps segment order with one node per segment, so three segments yield three
            // nodes.
            foreach (var item in Segments)
            {
                var node = CreateChildNode(item, owner);
                builder.Add(node);
            }

            return builder.ToImmutable();
        }

        #endregion
        #region Interface Methods

        /// <inheritdoc />
        public ISyntaxPackage Apply(ISyntaxPackage package)
        {
            // The owner ties every produced text run to this modifier's key.
            var owner = new ModifierContextOwner(ModifierCore.Key);
            var selector = ModifierCore.GetSelector();

            // Building the nodes throws for an unsupported segment before the package is changed.
            // An empty Segments list is the only case that yields no nodes, and then the children
            // under the selector are cleared.
            if (CreateChildNodes(owner).IsEmpty)
            {
                package = package.ClearChildren(selector);
            }

            // The index rises by one whether or not children were cleared.
            return package.BumpStackIndex(1);
        }

        /// <inheritdoc />
        public bool IsDataEqual(IModifier other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is not DataModifier otherModifier)
            {
                return false;
            }

            // Segments are compared element by element through their own IsDataEqual, so order
            // matters and segment keys count.
            return ModifierCore.IsDataEqual(otherModifier.ModifierCore)
                && Segments.IsSequenceDataEqual(otherModifier.Segments);
        }

        /// <inheritdoc />
        public IModifier WithModifierCore(ModifierCore modifierCore) =>
            new DataModifier(modifierCore, Segments);

        #endregion
        #region Public Methods

        /// <summary>
        ///     Creates a new instance with the specified segments.
        /// </summary>
        /// <param name="segments">The new segments.</param>
        /// <returns>
        ///     A new instance with the specified segments, or the current instance
        ///     if the segments are identical.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="segments"/> is <see langword="null"/>.
        /// </exception>
        public DataModifier WithSegments(ImmutableList<IDataSegment> segments)
        {
            if (segments is null)
            {
                throw new ArgumentNullException(nameof(segments));
            }

            // Only the same list instance returns this; an equal but separate list still produces
            // a new modifier.
            if (ReferenceEquals(segments, Segments))
            {
                return this;
            }

            return new DataModifier(ModifierCore, segments);
        }

        #endregion
        #region Private Class Data Members

        /// <summary>
        /// Default is built once, on first use; its one inherit segment has the empty key, so Apply
        /// on Default leaves children in place.
        /// </summary>
        private static Lazy<DataModifier> s_default = new(() =>
        {
            var segment = new InheritDatSegment(DataSegmentKey.Empty);
            return new DataModifier(
                ModifierCore.Create(),
                ImmutableList.Create<IDataSegment>(segment));
        });

        #endregion
        #region Serializers/Deserializers

        public sealed class Serializer : CompositeSerializer<DataModifier>
        {
            protected override void Configure()
            {
                // Deserialization bypasses the constructor and fills the registered members
                // directly.
                SkipConstructor = true;

                // Member ids 0 and 1 identify the stored ModifierCore and Segments values.
                RegisterMember<ModifierCore>(0u, "ModifierCore");

                RegisterMember<ImmutableList<IDataSegment>>(1u, "Segments");
            }
        }

        #endregion
    }
}
