/*
 * Defines the user, score category, battle, ad, screen orientation, sharing and language codes
 * used with CalvoRo.
 */
namespace Dranovex.CalvoRo
{
	public enum UserType
	{
		Account,
		Guest,
		Empty
	}
	
	public enum SubmitScoreCategory
	{
		Normal,//普通
		Challenge,//挑战赛
	}
	
	public enum BattleState
	{
		Normal,
		/// <summary>
		/// Challenger is pinned to 2, so BeChallenger is 3 and no member takes the value 1.
		/// </summary>
		Challenger = 2,
		BeChallenger,
	}
	
	public enum AdType
	{
		game1,
		platform1,
		DoubleGold,
		Tip,
	}

    public enum CAScreenOrientation
    {
    	Landscape,
		Portrait,
    }

	//分享的平台，顺序和安卓SDK文件相同
	public enum SocialType
	{
		wechat, timeline, weibo, qq, qqzone, twitter, facebook, Other, D
	}
	
	public enum LanguageType
	{
		CHINESE, ENGLISH
    }
}
