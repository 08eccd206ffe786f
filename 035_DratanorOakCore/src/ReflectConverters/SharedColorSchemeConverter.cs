/*
 * Reads and writes a shared color scheme as XML. Its inner scheme is nested in an Inner child
 * element and serialized through the shareable scheme interface type. Read rebuilds the wrapper
 * from that child.
 */
using System;
using System.Xml.Linq;

namespace Dratanor.Oak.Core.ReflectConverters
{
	public class SharedColorSchemeConverter : IXmlContentConverter
	{
		public bool CanConvert(Type type)
		{
			return type==typeof(Theming.SharedColorScheme);
		}

		public object Read(XElement element, Type type, IXmlContentSerializer serializer)
		{
			return new Theming.SharedColorScheme((Theming.IShareableColorScheme)serializer.Deserialize(element.Element("Inner"), typeof(Theming.IShareableColorScheme)));
		}

		public void Write(object value, XElement element, Type type, IXmlContentSerializer serializer)
		{
			var obj=(Theming.SharedColorScheme)value;

			var inner=new XElement("Inner");
			// The inner scheme is written under the interface type, the same type Read passes when
			// deserializing, so the two sides match.
			serializer.Serialize(obj.InnerScheme, inner, typeof(Theming.IShareableColorScheme));
			element.Add(inner);
		}
	}
}
