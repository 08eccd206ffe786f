namespace Dratanor.Oak.Core.StateMachine.Models;

/// <summary>
/// The licence part of the application state: no user, signing in, licensed and the like.
/// </summary>
public interface ILicenseState
{
}
