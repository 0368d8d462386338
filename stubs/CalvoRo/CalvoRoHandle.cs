// Stand-in for the CalvoRo platform SDK (sign-in, coins, store, ranking, push, share): not rebuilt. Each call a
// player would see prints one line. Nobody is signed in, the wallet is empty, nothing is priced or paid and the
// ranking is closed, until a test's own call (Set*, MarkBought, FailNextCredit, Raise) says otherwise.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dranovex.CalvoRo
{
    public static class CalvoRoHandle
    {
        class State
        {
            public UserType userType = UserType.Empty;
            public int wallet, creditError;
            public bool rankingOpened, rankReward, challengeMessage, push = true;
            public readonly HashSet<string> bought = new HashSet<string>();
            public readonly Dictionary<string, IAPProductInfo> prices = new Dictionary<string, IAPProductInfo>();
        }
        static State state;
        static State S { get { return state ?? (state = new State()); } }

        public static event Action<int> onCACoinChange;
        public static event Action<string, string> onPushOpen;
        public static event Action onAcceptMission;
        public static event Action<InviteChallengeInfo> onDefaultPageInvitedChallenge;
        public static event Action<AcceptChallengeInfo> onDefaultPageAcceptChallenge;
        public static event Action onLogin;
        public static event Action onRegister;
        public static event Action onUserCenterClose;

        static void Print(string line) { Console.WriteLine("[CalvoRo] " + line); }

        #region test calls
        public static void SetUserType(UserType type) { S.userType = type; }
        public static void SetWallet(int credit) { S.wallet = credit; }
        public static void SetRankingOpened(bool opened) { S.rankingOpened = opened; }
        public static void SetBriefInfo(bool hasRankReward, bool hasChallengeMSG)
        {
            S.rankReward = hasRankReward;
            S.challengeMessage = hasChallengeMSG;
        }
        public static void SetPrice(string sku, string priceStr, double price)
        {
            S.prices[sku] = new IAPProductInfo { sku = sku, name = sku, priceStr = priceStr, price = price };
        }
        public static void MarkBought(string sku) { S.bought.Add(sku); }
        /// <summary>The next ConsumeCredit answers this error code.</summary>
        public static void FailNextCredit(int code) { S.creditError = code; }

        /// <summary>Raises one of the platform's events, as the platform would.</summary>
        public static void Raise(string eventName, params object[] args)
        {
            var field = typeof(CalvoRoHandle).GetField(eventName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            var handler = (Delegate)field.GetValue(null);
            if (handler != null) handler.DynamicInvoke(args);
        }
        #endregion

        public static void Init(int appId, string appSecret, bool a, bool b, bool c, bool d, bool e, CAScreenOrientation orientation, bool f, int g)
        {
            Print("init " + appId + " " + orientation);
        }
        public static void OnGameLoaded() { Print("game loaded"); }
        public static LanguageType GetLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? LanguageType.CHINESE : LanguageType.ENGLISH;
        }

        public static UserType GetUserType() { return S.userType; }
        public static void GetUserBriefInfo(Action<MyUserBriefInfo> onFinish)
        {
            onFinish(MyUserBriefInfo.JsonToObject(string.Format("{{\"credit\":{0},\"hasRankReward\":{1},\"hasChallengeMSG\":{2}}}",
                S.wallet, S.rankReward ? "true" : "false", S.challengeMessage ? "true" : "false")));
        }

        public static int GetCurrentCredit() { return S.wallet; }
        public static void ConsumeCredit(int amount, string reason, Action<int> onSuccess, Action<Error> onFail)
        {
            int code = S.creditError;
            S.creditError = 0;
            if (code == 0 && S.wallet < amount) code = 10020;
            if (code != 0)
            {
                Print("pay " + amount + " coins for " + reason + ": error " + code);
                onFail(new Error { code = code });
                return;
            }
            S.wallet -= amount;
            Print("pay " + amount + " coins for " + reason + ", " + S.wallet + " left");
            onSuccess(S.wallet);
        }

        public static void QueryPrice(string sku, Action<IAPProductInfo> onFinish)
        {
            IAPProductInfo info;
            if (S.prices.TryGetValue(sku, out info)) onFinish(info);
        }
        public static void Buy(string sku, Action<IAPSuccessInfo> onSuccess)
        {
            Print("purchase request " + sku + (S.bought.Contains(sku) ? ": paid" : ": not paid"));
            if (S.bought.Contains(sku)) onSuccess(Paid(sku));
        }
        public static void RestorePurchases(Action<IAPSuccessInfo> onRestore)
        {
            Print("restore purchases: " + S.bought.Count + " restored");
            foreach (var sku in new List<string>(S.bought)) onRestore(Paid(sku));
        }
        static IAPSuccessInfo Paid(string sku)
        {
            IAPProductInfo info;
            S.prices.TryGetValue(sku, out info);
            return new IAPSuccessInfo { sku = sku, item = sku, service = "store", value = info == null ? 0 : info.price };
        }

        public static bool IsRankingOpened() { return S.rankingOpened; }
        public static void ShowRankingList() { ShowPage("ranking list"); }
        public static void ShowChallengeList() { ShowPage("challenge list"); }
        public static void ShowUserCenter() { ShowPage("user center"); }
        public static void HideUserCenter() { Print("hide user center"); }
        /// <summary>Having nothing to show, the page closes at once.</summary>
        static void ShowPage(string page)
        {
            Print("show " + page + " (closed: nothing to show)");
            if (onUserCenterClose != null) onUserCenterClose();
        }

        public static void SubmitScore(int score, Action<SubmitScoreCategory, BattleState> onSuccess, Action<Error> onFail)
        {
            onFail(new Error { code = -1 });
        }

        public static bool IsDevicePushOpened() { return S.push; }
        public static void SetDevicePushOnOff(bool on)
        {
            S.push = on;
            Print("push " + (on ? "on" : "off"));
        }
        public static void DelayPush(string title, string content, string time) { Print("push scheduled at " + time + ": " + title + ": " + content); }

        public static void SharePicture(SocialType type, string path, Action<bool> onFinish)
        {
            Print("share picture " + path + " to " + type);
            if (onFinish != null) onFinish(false);
        }

        public static void ShowAd(AdType type) { Print("show ad " + type); }
        public static void TriggerBattleStart() { Print("battle start"); }
        public static void TriggerScoreChange(int score, int delta) { Print("score " + score + " (" + (delta >= 0 ? "+" : "") + delta + ")"); }
    }
}
