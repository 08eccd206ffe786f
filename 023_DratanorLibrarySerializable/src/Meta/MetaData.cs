using System;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;

namespace Dratanor.Library.Serializable.Meta {
    /// <summary>
    ///     Declares an interface that encapsulates entity metadata. Metadata wraps the two values <see cref="Name" /> and
    ///     <see cref="Icon" />.
    /// </summary>
    /// <seealso cref="Name" />
    /// <seealso cref="Icon" />
    /// <seealso cref="IName" />
    public interface IMetaData {
        /// <summary>
        ///     Gets an instance of <see cref="Icon" />. This represents the custom, dynamic, calculated and the default value of
        ///     an icon.
        /// </summary>
        /// <value>
        ///     <para>The property <see cref="Icon" /> has no mutator. It is read-only object state.</para>
        ///     <para>Some properties of property <see cref="Icon" /> do have mutators.</para>
        ///     <para>Handlers of the event <see cref="Icon.PropertyChanged" /> do subscribe on changes to those properties.</para>
        /// </value>
        /// <seealso cref="Icon.Custom" />
        /// <seealso cref="Icon.Dynamic" />
        Icon Icon { get; }
        /// <summary>
        ///     Gets an instance of <see cref="Name" />. This represents the custom, dynamic and the default value of a name and
        ///     it's postfix.
        /// </summary>
        /// <value>
        ///     <para>The property <see cref="Name" /> has no mutator. It is read-only object state.</para>
        ///     <para>Some properties of property <see cref="Name" /> do have mutators.</para>
        ///     <para>Handlers of the event <see cref="Name.PropertyChanged" /> do subscribe on changes to those properties.</para>
        /// </value>
        /// <seealso cref="Name.Custom" />
        /// <seealso cref="Name.Dynamic" />
        Name Name { get; }
    }

    /// <summary>
    /// Minimal contract for something that exposes only a resolved name string. It carries none of
    /// the custom, dynamic, default and postfix layers that Name keeps.
    /// </summary>
    public interface IName {
        /// <summary>
        /// The text to show. How it is resolved is up to the implementer.
        /// </summary>
        string Value { get; }
    }
    /// <summary>
    ///     The metadata of one instance: a <see cref="Name" /> and an <see cref="Icon" /> made from the given defaults.
    /// </summary>
    public sealed class MetaData : IMetaData {
        public MetaData(string name, AbstractIcons icon) {
            Name = new Name(name);
            Icon = new Icon(icon);
        }

        public Icon Icon { get; }

        public Name Name { get; }

        // The layers a reader restores: the defaults through the constructor, the user's own
        // values through their setters. Dynamic values and postfixes are worked out again at run time.
        private string DefaultName => Name.Default;

        private AbstractIcons DefaultIcon => Icon.Default;

        private string CustomName {
            get => Name.Custom;
            set => Name.Custom = value;
        }

        private AbstractIcons CustomIcon {
            get => Icon.Custom;
            set => Icon.Custom = value;
        }

        public sealed class Serializer : CompositeSerializer<MetaData> {
            protected override void Configure() {
                RegisterMember<string>(0, nameof(DefaultName), InitMode.Constructor);
                RegisterMember<AbstractIcons>(1, nameof(DefaultIcon), InitMode.Constructor);
                RegisterMember<string>(2, nameof(CustomName));
                RegisterMember<AbstractIcons>(3, nameof(CustomIcon));
            }

            protected override MetaData ConstructType(IMessage message)
                => new(message.GetMemberValue<string>(0), message.GetMemberValue<AbstractIcons>(1));
        }
    }
}
