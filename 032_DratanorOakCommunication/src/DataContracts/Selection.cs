/*
 * Kinds of selection; Table, with value 0, is the only member.
 */
namespace Dratanor.Oak.Communication.DataContracts
{
    public enum Selection
    {
        Table
    }
}
