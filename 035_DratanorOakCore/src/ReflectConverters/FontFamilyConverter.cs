/*
 * Maps WPF FontFamily values to and from an XML element that carries a single Name attribute, for
 * use by an XML content serializer.
 */
using System;
using System.Reflection;
using System.Windows.Media;
using System.Xml.Linq;

namespace Dratanor.Oak.Core.ReflectConverters
{
  public class FontFamilyConverter : IXmlContentConverter
  {
    public bool CanConvert(Type type) => type == typeof(FontFamily);

    public object Read(XElement element, Type type, IXmlContentSerializer serializer)
    {
      var name = element.Attribute("Name");
      // Without a Name attribute there is nothing to rebuild the family from, so reading fails
      // instead of returning a default.
      if (name == null)
        throw new InvalidOperationException("Missing Name attribute");

      return new FontFamily(name.Value);
    }

    public void Write(object value, XElement element, Type type, IXmlContentSerializer serializer)
    {
      var fontFamily = (FontFamily)value;
      element.Add(new XAttribute("Name", fontFamily.ToString()));
    }
  }
}
