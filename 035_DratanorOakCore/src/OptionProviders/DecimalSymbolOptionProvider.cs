/*
 * Offers the period and the comma as decimal-symbol options through one shared, prefilled provider
 * instance. Each option is keyed by its DecimalSymbol enum value and named by the symbol itself.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Dynamic;
using Dratanor.Dynamic.Settings;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.OptionProviders
{
    public class DecimalSymbolOption : Option
    {
        public DecimalSymbolOption(Key id, string decimalSymbol) : base(id)
        {
            // A null symbol is rejected here, which keeps Name from ever returning null.
            this.DecimalSymbol = decimalSymbol ?? throw new ArgumentNullException(nameof(decimalSymbol));
        }

        public string DecimalSymbol { get; }

        public override string Name => this.DecimalSymbol;
    }

    public class DecimalSymbolOptionProvider : OptionProviderBase<DecimalSymbolOption>
    {
        public static DecimalSymbolOption Comma => s_separatorComma;

        public static Key DefaultKey
        {
            get { return Default.ID; }
        }

        /// <summary>
        /// Default and Period return the same object, so DefaultKey equals the period option's key.
        /// </summary>
        public static DecimalSymbolOption Default => s_separatorPeriod;

        public static DecimalSymbolOption Period => s_separatorPeriod;

        public static DecimalSymbolOptionProvider Create()
        {
            return s_instance;
        }

        static DecimalSymbolOptionProvider()
        {
            // The two options are built before the list so that the Comma and Period properties
            // return the very instances held by the provider.
            s_separatorPeriod = new DecimalSymbolOption(Key.FromInt32((Int32)DecimalSymbol.Period), ".");
            s_separatorComma = new DecimalSymbolOption(Key.FromInt32((Int32)DecimalSymbol.Comma), ",");

            var options = ImmutableArray.Create(
                s_separatorPeriod,
                s_separatorComma);

            s_instance = new DecimalSymbolOptionProvider();
            s_instance.Update(options);
        }

        private static readonly DecimalSymbolOptionProvider s_instance;

        private static readonly DecimalSymbolOption s_separatorComma;
        private static readonly DecimalSymbolOption s_separatorPeriod;
    }
}
