namespace Dratanor.Library.Serializable.Collections
{
    /// <summary>
    /// An instance is allowed to be an owner for this interface even in de-serialization situations:
    /// Serialization transfers properties in an arbitrary order so the owner may be set before the
    /// instance that integrates this interface. In such a situation, usually the attachee is empty
    /// and the setter should queue up the new owner to be Attached after de-serialization completes.
    /// </summary>
    public interface IAttachable
    {
        /// <summary>
        /// True once an owner has been attached.
        /// </summary>
        bool IsAttached { get; }
        object Owner { get; }

        /// <summary>
        /// During deserialization the owner may arrive first, so Attach may have to be queued until
        /// it completes.
        /// </summary>
        void Attach(object owner);
        void Detach(object owner);
    }
}
