/*
 * Lists six screen placements: top, bottom and the four corners.
 */
namespace Dranovex.ADSDK
{
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
