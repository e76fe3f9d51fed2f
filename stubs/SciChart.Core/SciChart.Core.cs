// Stand-in for the chart renderer's SciChart.Core namespace, which no package registry serves.
// It holds only the two types that ML.GraphManager's IGraph names; nothing calls a member of
// them, so they are the plainest declarations.
namespace SciChart.Core
{
    public enum ExportType
    {
        Png,
        Jpeg,
        Bmp
    }

    public class PointList
    {
    }
}
