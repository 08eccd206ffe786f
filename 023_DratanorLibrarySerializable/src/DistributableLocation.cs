namespace Dratanor.Library.Serializable
{
    /// <summary>
    /// Where a distributable serializer ships.
    /// </summary>
    public enum DistributableLocation
    {
        Library
    }
}
