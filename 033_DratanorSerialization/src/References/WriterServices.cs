namespace Dratanor.Serialization.References;

/// <summary>
/// The simplest base implementation of <see cref="IWriterServices"/>, and is useful as a base class.
/// </summary>
public sealed class WriterServices : IWriterServices
{
    ///<summary>
    /// Create a base-line un-customized implementation of <see cref="IWriterServices"/>
    ///</summary>
    public WriterServices(IWriter writer)
    {
        // Passing this before MemberWriter is assigned means the ReferenceWriter constructor must
        // not read MemberWriter from the services it receives.
        ObjectWriter = new ReferenceWriter(writer, this);
        // Both writers share the same underlying IWriter, so their output interleaves in call
        // order.
        MemberWriter = new MemberWriter(writer, this);
    }

    /// <summary>
    /// The <see cref="MemberWriter"/> from <see cref="IWriterServices"/>, this is always available.
    /// </summary>
    public MemberWriter MemberWriter { get; }

    /// <summary>
    /// The <see cref="IObjectWriter"/> from <see cref="IWriterServices"/>, this is always available.
    /// </summary>
    public IObjectWriter ObjectWriter { get; }
}
