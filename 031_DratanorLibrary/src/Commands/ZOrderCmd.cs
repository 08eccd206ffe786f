namespace Dratanor.Library.Commands;
/// <summary>
/// Defines the commands that are used to control
/// the z-order of objects on the drawing surface.
/// </summary>
public enum ZOrderCmd
{
	/// <summary>
	/// Members are in no particular z-order; code that maps them should go by name, not by numeric
	/// value.
	/// </summary>
	BringToFront,
	SendToBack,
	BringForward,
	SendBackward,
	BringInFrontOfText,
	SendBehindText
}
