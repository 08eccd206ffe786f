/*
 * Says whether an Excel name is workbook-wide or worksheet-local.
 */
namespace Dratanor.Data.Primitives.Excel
{
    public enum NameScope
    {
        Workbook = 0,
        Worksheet = 1
    }
}
