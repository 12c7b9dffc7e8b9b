/*
 * Lists seven screen anchor points: top, bottom, four corners and center.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,

        Bottom,

        TopLeft,

        TopRight,

        BottomLeft,

        BottomRight,

        Center
    }
}
