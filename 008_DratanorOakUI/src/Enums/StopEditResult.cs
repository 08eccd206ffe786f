/*
 * Two possible outcomes for ending an edit: cancel or commit.
 */
namespace Dratanor.Oak.UI.Enums
{
   public enum StopEditResult
   {
      Cancel,
      Commit,
   }
}
