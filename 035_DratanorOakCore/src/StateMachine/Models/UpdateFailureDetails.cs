/*
 * Describes a failed update by an optional installer exit code and a message, using value
 * equality. Two instances are equal when the exit codes match, with null matching only null, and
 * the messages match by ordinal comparison. GetHashCode combines the same two fields.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class UpdateFailureDetails : IEquatable<UpdateFailureDetails>
{
    public UpdateFailureDetails(int? msiExitCode, string message)
    {
        MsiExitCode = msiExitCode;
        Message = message;
    }

    public string Message { get; }

    public int? MsiExitCode { get; }

    public bool Equals(UpdateFailureDetails? other)
    {
        return other != null && MsiExitCode == other.MsiExitCode && Message == other.Message;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as UpdateFailureDetails);
    }

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(MsiExitCode);
        hashCode.Add(Message);
        return hashCode.ToHashCode();
    }
}
