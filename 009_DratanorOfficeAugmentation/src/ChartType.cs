namespace Dratanor.Office.Augmentation
{
    /// <summary>
    /// The kind of a chart or of one of its series, as the host numbers them. A name that ends in
    /// 3DEffect is the same kind as its xl3D name; the gallery kinds (xlColumn, xlCombination) are
    /// what the host reports for charts of older files.
    /// </summary>
    public enum ChartType
    {
        xlColumn = 3,
        xlLine = 4,
        xlPie = 5,
        xl3DLine = -4101,
        xl3DPie = -4102,
        xlCombination = -4111,
        xlDoughnut = -4120,
        xlXYScatter = -4169,
        xlColumnClustered = 51,
        xlColumnStacked = 52,
        xlColumnStacked100 = 53,
        xl3DColumnClustered = 54,
        xl3DColumnStacked = 55,
        xl3DColumnStacked100 = 56,
        xlBarClustered = 57,
        xlBarStacked = 58,
        xlBarStacked100 = 59,
        xl3DBarClustered = 60,
        xl3DBarStacked = 61,
        xl3DBarStacked100 = 62,
        xlLineMarkers = 65,
        xlPieExploded = 69,
        xl3DPieExploded = 70,
        xlAreaStacked = 76,
        xlAreaStacked100 = 77,
        xl3DAreaStacked = 78,
        xl3DAreaStacked100 = 79,
        xlDoughnutExploded = 80,
        xlClusteredColumn = xlColumnClustered,
        xlColumnClustered3DEffect = xl3DColumnClustered,
        xlColumnStacked3DEffect = xl3DColumnStacked,
        xlColumnStacked100_3DEffect = xl3DColumnStacked100,
        xlBarClustered3DEffect = xl3DBarClustered,
        xlBarStacked3DEffect = xl3DBarStacked,
        xlBarStacked100_3DEffect = xl3DBarStacked100,
        xlLine3DEffect = xl3DLine,
        xlPie3DEffect = xl3DPie,
        xlPieExploded3DEffect = xl3DPieExploded,
        xlAreaStacked3DEffect = xl3DAreaStacked,
        xlAreaStacked100_3DEffect = xl3DAreaStacked100
    }
}
