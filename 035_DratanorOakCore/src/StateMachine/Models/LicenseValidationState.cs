/*
 * States a license check can end in; Unchecked, at value 0, is the default.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public enum LicenseValidationState
{
    Unchecked,
    Expired,
    OutOfDate,
    Valid
}
