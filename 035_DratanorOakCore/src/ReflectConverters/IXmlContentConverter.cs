using System;
using System.Xml.Linq;

namespace Dratanor.Oak.Core.ReflectConverters
{
	/// <summary>
	/// Reads and writes the values of one kind of type as XML content, for the types the reflecting
	/// XML serializer cannot take apart itself.
	/// </summary>
	public interface IXmlContentConverter
	{
		bool CanConvert(Type type);

		object Read(XElement element, Type type, IXmlContentSerializer serializer);

		void Write(object value, XElement element, Type type, IXmlContentSerializer serializer);
	}
}
