/*
 * License-unit state with no data; its type alone carries the meaning.
 */
namespace Dratanor.Oak.Core.Licensing.Models
{
    public class NoLicenseUnitState : ILicenseUnitState
    {
    }
}
