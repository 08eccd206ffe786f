namespace Dratanor.Oak.Core.ReflectConverters
{
	/// <summary>
	/// Reads and writes the values of one kind of type as XML content, for the types the reflecting
	/// XML serializer cannot take apart itself.
	/// </summary>
	public interface IXmlContentConverter
	{
	}
}
