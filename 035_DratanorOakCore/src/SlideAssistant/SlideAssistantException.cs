using System;

namespace Dratanor.Oak.Core.SlideAssistant;

/// <summary>
/// Exception representing an error based on usage of the GSA.
/// </summary>
[Serializable]
public sealed class SlideAssistantException : Exception
{
	/// <summary>
	/// Failure mode for this error.
	/// </summary>
	public enum FailureMode : int
	{
		/// <summary>
		/// Default member, value 0; also the mode every constructor without a mode argument
		/// assigns, so a default-initialized field reads as Unknown.
		/// </summary>
		Unknown,
		/// <summary>
		/// Raised when a result can no longer be used because the underlying content changed
		/// meanwhile; callers can branch on this instead of parsing the message.
		/// </summary>
		InvalidDueToChanges
	}

	/// <summary>
	/// Failure mode for this error.
	/// </summary>
	public FailureMode Mode { get; }
	
	//-------------------------------------------------------------------------------------------------

	/// <summary>
	/// Constructor.
	/// </summary>
	public SlideAssistantException() : this(string.Empty, FailureMode.Unknown)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="message">The message that describes the error.</param>
	public SlideAssistantException(string message) : this(message, FailureMode.Unknown)
	{
	}
	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="message">The message that describes the error.</param>
	/// <param name="innerException">Inner exception.</param>
	public SlideAssistantException(string message, Exception innerException) : this(message, FailureMode.Unknown, innerException)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="message">The message that describes the error.</param>
	/// <param name="mode">The failure mode for this error.</param>
	public SlideAssistantException(string message, FailureMode mode) : base(message)
	{
		// Mode is get-only, so it is fixed here at construction and never changes afterwards.
		Mode = mode;
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="message">The message that describes the error.</param>
	/// <param name="mode">The failure mode for this error.</param>
	/// <param name="innerException">Inner exception.</param>
	public SlideAssistantException(string message, FailureMode mode, Exception innerException) : base(message, innerException)
	{
		// Same rule as the two-argument form; the inner exception goes to the base class
		// untouched.
		Mode = mode;
	}
}
