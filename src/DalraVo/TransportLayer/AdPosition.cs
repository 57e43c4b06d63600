/*
 * Seven screen anchors where an ad can be placed.
 */
namespace DalraVo.TransportLayer
{
    public enum AdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
