namespace Dratanor.StateMachine;

/// <summary>
/// Work a message asks for beside its new state; the machine hands it to its effect handler.
/// </summary>
public interface IStateMachineEffect;
