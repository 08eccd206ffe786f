using System;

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
}
