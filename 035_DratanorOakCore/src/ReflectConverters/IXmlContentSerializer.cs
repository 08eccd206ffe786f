namespace Dratanor.Oak.Core.ReflectConverters
{
	/// <summary>
	/// The serializer a converter hands the values inside its own back to.
	/// </summary>
	public interface IXmlContentSerializer
	{
	}
}
