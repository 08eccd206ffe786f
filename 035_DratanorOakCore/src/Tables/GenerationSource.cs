/*
 * Two generation sources, with Manual as the zero value and Automatic as 1.
 */
namespace Dratanor.Oak.Core.Tables;

public enum GenerationSource
{
    Manual,
    Automatic
}
