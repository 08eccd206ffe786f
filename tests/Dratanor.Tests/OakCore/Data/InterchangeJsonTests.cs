/*
 * Round-trips interchange canvases through System.Text.Json using the JsonConfig.CanvasTypeInfo
 * metadata. The first test builds one canvas that holds each polymorphic kind it checks: table and
 * chart components, a fill rule with a solid colour and a rows target, and the five cell kinds. It
 * then asserts that each comes back as the same concrete type and value. The second test feeds
 * JSON whose colour is not hexadecimal and expects deserialization to fail.
 */
using System.Text.Json;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Grunt.Interchange.V1.ContentModel.Serialization;
using Xunit;

namespace Dratanor.Tests.OakCore.Data;

public sealed class InterchangeJsonTests
{
    [Fact]
    public void A_canvas_is_read_back_with_its_kinds_of_component_rule_colour_and_cell()
    {
        // Schema is set so that the output must carry the $schema property checked below.
        var canvas = new Canvas
        {
            Schema = "https://example.invalid/canvas.schema.json",
            Components =
            [
                new Table
                {
                    // The table carries one rule and one workbook. Its single dense row holds one
                    // cell of each kind, in the order the Kind assertion expects: string, Int64,
                    // double, boolean, null.
                    Key = "t1",
                    Position = new Point(10, 20),
                    Rules = [new FillRule { Color = new SolidColor { Hex = new HexColor("#FF0000") }, Include = [new RowsTarget { Keys = ["r1"] }] }],
                    Workbook = new Workbook
                    {
                        Key = "w1",
                        Sheets = [new Spreadsheet { Cells = new DenseCells { Values = [[CellValue.FromString("a"), CellValue.FromInt64(2), CellValue.FromDouble(2.5), CellValue.FromBool(true), CellValue.Null()]] } }],
                    },
                },
                new Chart { Key = "c1", Legend = new ChartLegendInline { Position = LegendPosition.Bottom } },
            ],
        };

        // The same type info is used to write and to read, so every kind discriminator written
        // here must be understood on the way back.
        var json = JsonSerializer.Serialize(canvas, JsonConfig.CanvasTypeInfo);
        var read = JsonSerializer.Deserialize(json, JsonConfig.CanvasTypeInfo);

        Assert.Contains("\"$schema\"", json);
        // The legend position is written as the lowercase name bottom rather than as a number.
        Assert.Contains("\"bottom\"", json);
        // IsType demands the exact runtime type, so a component read back as a base type or as
        // another kind fails here.
        var table = Assert.IsType<Table>(read.Components[0]);
        Assert.Equal(new Point(10, 20), table.Position);
        var fill = Assert.IsType<FillRule>(Assert.Single(table.Rules));
        Assert.Equal("#FF0000", Assert.IsType<SolidColor>(fill.Color).Hex.Value);
        Assert.Equal(["r1"], Assert.IsType<RowsTarget>(Assert.Single(fill.Include)).Keys);
        var cells = table.Workbook.Sheets[0].Cells.Values[0];
        Assert.Equal([CellKind.String, CellKind.Int64, CellKind.Double, CellKind.Boolean, CellKind.Null], cells.Select(c => c.Kind));
        // 2.5 keeps its fraction, which distinguishes the Double cell from the Int64 cell before
        // it.
        Assert.Equal(2.5, cells[2].GetDouble());
        Assert.Equal(LegendPosition.Bottom, Assert.IsType<ChartLegendInline>(Assert.IsType<Chart>(read.Components[1]).Legend).Position);
    }

    [Fact]
    public void A_colour_that_is_not_hexadecimal_is_rejected()
    {
        // Each object names its kind in a type property. The hex value red is valid JSON but not a
        // hexadecimal colour.
        var json = """{"components":[{"type":"table","rules":[{"type":"fill","color":{"type":"solid","hex":"red"}}]}]}""";

        // The hex colour check surfaces from the deserializer as a JsonException rather than as
        // another exception type.
        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize(json, JsonConfig.CanvasTypeInfo));
    }
}
