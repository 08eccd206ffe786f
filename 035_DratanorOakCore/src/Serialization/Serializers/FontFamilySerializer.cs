/*
 * Writes a WPF FontFamily as its Source string and reads one back by constructing a FontFamily
 * from that string.
 */
using System.Windows.Media;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Serializers
{
  public sealed class FontFamilySerializer : ISerializer<FontFamily>
  {
    public WireType WireType => WireType.String;

    public IMetaObject Read(IReader reader, IReaderServices services) =>
      new SimpleMetaObject(new FontFamily(reader.ReadString()));

    public void Write(object value, IWriter writer, IWriterServices services)
    {
      var font = (FontFamily)value;
      // Source is the string the family was constructed from, so Read rebuilds an equivalent
      // family.
      writer.WriteString(font.Source);
    }
  }
}
