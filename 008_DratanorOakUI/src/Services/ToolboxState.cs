/*
 * Three settings for whether the toolbox opens automatically, manually or not at all.
 */
namespace Dratanor.Oak.UI.Services
{
    public enum ToolboxState
    {
        OpensAutomatically,
        OpensManually,
        DoesNotOpen
    }
}
