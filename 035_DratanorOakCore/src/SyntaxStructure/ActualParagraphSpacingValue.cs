/*
 * Holds a fixed paragraph spacing that resolves to itself as a static-formatting traceable value.
 * It ignores the path, chained value, ambient context and calculations it is given. Instances
 * compare by the spacing, and the nested serializer stores that spacing as member 0.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure {
    public sealed class ActualParagraphSpacingValue : IParagraphSpacingValue
    {
        public ActualParagraphSpacingValue(double paragraphSpacing) {
            this.ParagraphSpacing = paragraphSpacing;
        }

        public double ParagraphSpacing { get; }

        public override bool Equals(object obj) {
            // Uses plain double equality, and GetHashCode uses the double's own hash, so two
            // instances with equal spacings also hash alike.
            return obj is ActualParagraphSpacingValue value && ParagraphSpacing == value.ParagraphSpacing;
        }

        public override int GetHashCode() {
            return ParagraphSpacing.GetHashCode();
        }

        public TraceableValue<double> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<double> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations) {
            return TraceableValue.StaticFormatting(ParagraphSpacing);
        }

        public class Serializer : CompositeSerializer<ActualParagraphSpacingValue>
        {
            protected override void Configure() {
                // The spacing is written through the registered member, not passed to the
                // constructor.
                SkipConstructor = true;

                // Version 1
                RegisterMember<double>(0, nameof(ParagraphSpacing));
            }
        }
    }
}
