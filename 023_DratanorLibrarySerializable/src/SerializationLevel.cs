namespace Dratanor.Library.Serializable
{
    /// <summary>
    /// How a serializer is written: by hand, or from a data contract.
    /// </summary>
    public enum SerializationLevel
    {
        Manual,
        Contract
    }
}
