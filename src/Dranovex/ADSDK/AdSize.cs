/*
 * Names five size choices as plain values with no dimensions attached.
 */
namespace Dranovex.ADSDK
{
	public enum AdSize
	{
		Banner,
		MediumRectangle,
		IABBanner,
		Leaderboard,
		SmartBanner

	}
}
