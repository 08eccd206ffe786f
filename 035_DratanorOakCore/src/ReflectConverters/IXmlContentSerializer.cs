using System;
using System.Xml.Linq;

namespace Dratanor.Oak.Core.ReflectConverters
{
	/// <summary>
	/// The serializer a converter hands the values inside its own back to.
	/// </summary>
	public interface IXmlContentSerializer
	{
		object Deserialize(XElement element, Type type);

		void Serialize(object value, XElement element, Type type);
	}
}
