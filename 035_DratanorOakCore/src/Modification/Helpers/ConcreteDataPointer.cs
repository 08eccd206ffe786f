/*
 * Gives a fixed text value as a data pointer, built from a number, a string or existing text
 * content.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public sealed class ConcreteDataPointer : IDataPointer
    {
        public ConcreteDataPointer(double value)
        {
            // Numbers get the default composite number format and an empty text style.
            Value = new NumberRun(
                new Data.Infrastructure.Primitives.Number(value, Data.NumberFormatting.CompositeNumberFormat.Default),
                TextStyle.Empty);
        }

        public ConcreteDataPointer(ITextContent value)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public ConcreteDataPointer(string value)
        {
            Value = new TextRun(
                value,
                TextStyle.Empty);
        }

        /// <summary>
        /// Shared instance holding EmptyRun.Default.
        /// </summary>
        public static ConcreteDataPointer Empty = new ConcreteDataPointer(EmptyRun.Default);

        public ITextContent Value { get; }

        /// <summary>
        /// Ignores the ambient context and always yields the stored value.
        /// </summary>
        public Maybe<ITextContent> GetData(ISyntaxAmbientContext ambientContext) =>
            new Maybe<ITextContent>(Value);

        /// <summary>
        /// Ignores path and constraint and returns itself, so the same value resolves at every
        /// position.
        /// </summary>
        public Maybe<IDataPointer> Resolve(ISyntaxNodePath path, DataPointerConstraint constraint) => this;
    }
}
