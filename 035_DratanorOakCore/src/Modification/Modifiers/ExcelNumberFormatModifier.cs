using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Represents a data modifier that formats numeric values using an Excel-compatible number
    ///     format.
    /// </summary>
    public class ExcelNumberFormatModifier : IModifier, IModifiableObject, ISyntaxModifier
    {
        #region Static & Constants

        /// <summary>
        ///     Creates a new instance of the <see cref="ExcelNumberFormatModifier"/> class
        ///     for text content, using the default number format.
        /// </summary>
        /// <param name="key">The unique identifier for the modifier's execution context.</param>
        /// <returns>A configured <see cref="ExcelNumberFormatModifier"/> instance.</returns>
        public static ExcelNumberFormatModifier Create(ModifierKey key)
        {
            // The core is created for the text domain, so the modifier applies to text content.
            var modifierCore = ModifierCore.Create(key, FilterDomain.Text);

            // New modifiers start with the library's default composite number format.
            return new ExcelNumberFormatModifier(modifierCore, CompositeNumberFormat.Default);
        }

        #endregion
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ExcelNumberFormatModifier"/> class
        ///     with the specified core configuration and number format.
        /// </summary>
        /// <param name="modifierCore">The core properties defining the modifier's execution model.</param>
        /// <param name="numberFormat">The composite number format to apply.</param>
        /// <exception cref="ArgumentNullException">
        ///     Thrown if <paramref name="modifierCore"/> or <paramref name="numberFormat"/> is <see langword="null"/>.
        /// </exception>
        public ExcelNumberFormatModifier(ModifierCore modifierCore, CompositeNumberFormat numberFormat)
        {
            // Null checks run only here; serializer loads skip the constructor.
            ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
            NumberFormat = numberFormat ?? throw new ArgumentNullException(nameof(numberFormat));
        }

        #endregion
        #region Interface Implementations

        /// <inheritdoc />
        public FilterDomain AvailableDomains => FilterDomain.Text;

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.Percent;

        /// <inheritdoc />
        public ModifierCore ModifierCore { get; }

        #endregion
        #region Public API

        /// <summary>
        ///     Gets the composite number format to apply.
        /// </summary>
        public CompositeNumberFormat NumberFormat { get; }

        #endregion
        #region Interface Methods

        /// <inheritdoc />
        public ISyntaxPackage Apply(ISyntaxPackage package)
        {
            var selector = ModifierCore.GetSelector();

            // The format is wrapped in a proxy before it is set, and unlike the date modifier no
            // origin is passed.
            return package.SetProperty<NumberFormatProperty, INumberFormat>(
                new ProxyNumberFormat(NumberFormat),
                selector);
        }

        /// <inheritdoc />
        public bool IsDataEqual(IModifier other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is not ExcelNumberFormatModifier modifier)
            {
                return false;
            }

            // The number format compares with Equals, so equality depends on how
            // CompositeNumberFormat defines it.
            return ModifierCore.IsDataEqual(modifier.ModifierCore)
                && NumberFormat.Equals(modifier.NumberFormat);
        }

        /// <inheritdoc />
        public IModifier WithModifierCore(ModifierCore modifierCore) =>
            new ExcelNumberFormatModifier(modifierCore, NumberFormat);

        /// <summary>
        ///     Creates a new instance with the specified number format.
        /// </summary>
        /// <param name="numberFormat">The new composite number format.</param>
        /// <returns>
        ///     A new instance with the specified number format.
        /// </returns>
        public ExcelNumberFormatModifier WithNumberFormat(CompositeNumberFormat numberFormat) =>
            new(ModifierCore, numberFormat);

        #endregion
        #region Serializers/Deserializers

        public sealed class Serializer : CompositeSerializer<ExcelNumberFormatModifier>
        {
            protected override void Configure()
            {
                // Loading skips the constructor, so its null checks are bypassed on load.
                SkipConstructor = true;

                RegisterMember<ModifierCore>(0u, "ModifierCore");

                RegisterMember<CompositeNumberFormat>(1u, "NumberFormat");
            }
        }

        #endregion
    }
}
