/*
 * Lists the Replace, Wrap and Append injection modes.
 */
namespace Dratanor.Oak.Core.Modification;

public enum InjectionMode
{
    Replace,
    Wrap,
    Append
}
