namespace Dratanor.Office
{
    /// <summary>
    /// The routing of a connector line, numbered as the host numbers them.
    /// </summary>
    public enum ConnectorType
    {
        Mixed = -2,
        Straight = 1,
        Elbow = 2,
        Curve = 3
    }
}
