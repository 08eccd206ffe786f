namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// What a render bounds definition finds in a rendered page object.
    /// </summary>
    public interface IRenderBoundsDefinitionResult
    {
    }
}
