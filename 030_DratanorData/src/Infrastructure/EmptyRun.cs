/*
 * A run with no text and an empty style, exposed through the single Default instance.
 */
using System;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure
{
    public sealed class EmptyRun : IRun, IDataEquatable<EmptyRun>, IEquatable<EmptyRun>
    {
        /// <summary>
        /// The constructor is private, so Default is the only instance this class creates, and the
        /// serializer also returns it.
        /// </summary>
        static EmptyRun() => Default = new EmptyRun();
        public static EmptyRun Default { get; }
        private EmptyRun() { }
        
        /// <summary>
        /// Any non-null EmptyRun counts as equal, because the run carries no data.
        /// </summary>
        public bool Equals(EmptyRun other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return other != null;
        }

        public override bool Equals(object obj) => Equals(obj as EmptyRun);
        /// <summary>
        /// A constant hash keeps hashing consistent with every instance being equal.
        /// </summary>
        public override int GetHashCode() => -12392123;
        public bool IsDataEqual(EmptyRun other) => other != null;
        public bool IsDataEqual(IRun other, ContentConfig config) => other is EmptyRun;
        public bool IsDataEqual(ITextContent other, ContentConfig config) => other is EmptyRun;
        public string ToPlainText() => string.Empty;

        /// <summary>
        /// Style changes have nothing to apply to, so the same instance is returned and TextStyle
        /// stays Empty.
        /// </summary>
        public ITextContent TransformStyle(Func<TextStyle, TextStyle> transformation) => this;
        public IRun WithTextStyle(TextStyle textStyle) => this;
        public TextStyle TextStyle => TextStyle.Empty;

        /// <summary>
        /// The serializer configures no members, so deserializing always yields Default.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<EmptyRun>
        {
            protected override void Configure()
            {
            }

            protected override EmptyRun ConstructType(IMessage message) => Default;
        }
    }
}
