namespace Dratanor.Oak.Core.Environment
{
	/// <summary>
	/// Hands out the color environment.
	/// </summary>
	public interface IColorEnvironmentFactory
	{
		IColorEnvironment GetColorEnvironment();
	}
}
