/*
 * Declares an empty public class with no members, fields or state.
 */
namespace Dratanor.Oak.UI.Design
{
    public class ResultInspectorDud
    {
    }
}
