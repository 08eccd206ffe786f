/*
 * Chapter level change: Increment or Decrement; Increment is the default value.
 */
namespace Dratanor.Oak.Core.Commands
{
    public enum ChapterLevelOperation
    {
        Increment,
        Decrement,
    }
}
