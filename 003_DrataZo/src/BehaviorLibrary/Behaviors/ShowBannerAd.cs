/*
 * Internal enums for banner ads: five pixel sizes, four screen edges, and sixteen formats that
 * combine a size with an edge, each numbered upward from zero.
 */
using System.Xml.Serialization;
using DrataZo.GameObjects.Behaviors;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    enum GSBannerType
    {
		GSBanner320x50 = 0,
        GSBanner300x250,
        GSBanner120x600,
        GSBanner468x60,
		GSBanner728x90
    };	

    enum GSBannerPosition
    {
		GSBannerTop = 0,
        GSBannerBottom,
        GSBannerLeft,
        GSBannerRight		
	};
	
    /// <summary>
    /// The 320x50 and 300x250 sizes pair only with Top and Bottom, while the other three sizes take
    /// all four edges.
    /// </summary>
    enum GSBannerFormat
    {
		GSBanner320x50Top = 0,
        GSBanner320x50Bottom,
        GSBanner300x250Top,
        GSBanner300x250Bottom,
        GSBanner120x600Top,
        GSBanner120x600Bottom,
        GSBanner120x600Left,
        GSBanner120x600Right,
        GSBanner468x60Top,
        GSBanner468x60Bottom,
        GSBanner468x60Left,
        GSBanner468x60Right,
        GSBanner728x90Top,
        GSBanner728x90Bottom,
        GSBanner728x90Left,
        GSBanner728x90Right
	};
}
