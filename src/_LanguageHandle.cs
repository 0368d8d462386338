/*
 * Holds localized strings and sprites for either Chinese or English, chosen once from
 * CalvoRoHandle.GetLanguage in _Init. _CreateDict reads the text table from a StreamingAssets file
 * through _Main.LoadWWW. It also builds the sprite table from the serialized array for the chosen
 * language. Both arrays are then released. The static getters map fixed or composed keys onto the
 * two dictionaries through the lazily created instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Dranovex.CalvoRo;
public class _LanguageHandle : MonoBehaviour
{
    public static SystemLanguage
      _type;
    static _LanguageHandle _instance;
    static _LanguageHandle _Instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazy creation means the first static getter call also triggers the language
                // choice and the file load.
                _Init();
            }
            return _instance;
        }
    }
    public Sprite[]
        中文,
        英文;
    Dictionary<string, string>
        _dict_txt;
    Dictionary<string, Sprite>
        _dict_sprite;
    public static void _Init()
    {
        _instance = GameObject.Find("_LanguageHandle").GetComponent<_LanguageHandle>();
        // A language code of 0 selects Chinese; any other value selects English.
        _type = CalvoRoHandle.GetLanguage() == 0 ? SystemLanguage.Chinese : SystemLanguage.English;
        _instance._CreateDict();
    }
    void _CreateDict()
    {
        string
            path = Application.streamingAssetsPath + "/Language_" + (_type == SystemLanguage.Chinese ? "ZH" : "EN") + ".txt";
        _dict_txt = new Dictionary<string, string>();
        // _dict_txt is filled only inside this callback, so until it runs every text lookup finds
        // no key.
        _Main.Do(_Main.LoadWWW(path, (www) =>
        {
            // Lines are split on '\n' only; with CRLF files each value keeps its trailing '\r'.
            string[]
                txts = www.text.Split('\n');
            for (int i = 0; i < txts.Length; i++)
            {
                // Each line splits at its first '=': "Key=a=b" gives key "Key" and value "a=b".
                // Lines with no '=' are skipped.
                int
                    index = txts[i].IndexOf('=');
                if (index < 0)
                {
                    continue;
                }
                // A literal backslash-n in the value becomes a real newline. A repeated key makes
                // Add throw.
                _dict_txt.Add(txts[i].Substring(0, index),
                    txts[i].Substring(index + 1).Replace("\\n", "\n"));
            }
        }));

        _dict_sprite = new Dictionary<string, Sprite>();
        Sprite[] 
            sprites = _type == SystemLanguage.Chinese ? 中文 : 英文;
        for (int i = 0; i < sprites.Length; i++)
        {
            string
                name = sprites[i].name;
            // The key is the part of the sprite name before the first '_', so "Title_x" maps to
            // "Title". A name with no '_' makes Substring throw.
            int index = name.IndexOf('_');
            _dict_sprite.Add(name.Substring(0, index), sprites[i]);
            sprites[i] = null;
        }
        Sprite[] 
            otherSprites = _type == SystemLanguage.Chinese ? 英文 : 中文;
        for (int i = 0; i < otherSprites.Length; i++)
        {
            otherSprites[i] = null;
        }
        // The sprites now live only in _dict_sprite, and the unused language's array is dropped
        // too, so _CreateDict can run only once.
        中文 = null;
        英文 = null;
    }
    public static string _GetTxt(string key)
    {
        // A missing key throws KeyNotFoundException rather than returning null.
        return _Instance._dict_txt[key];
    }

    internal static string _GetPropertyDialogTitle()
    {
        return _Instance._dict_txt["UsePropertyDialogTitle"];
    }

    internal static string _GetPropertyName(PropertyType type)
    {
        // The key is built from the enum's name, for example "PropertyName" followed by the
        // PropertyType member name.
        return _Instance._dict_txt["PropertyName" + type];
    }

    internal static string _GetBuyBackDialogTitle()
    {
        return _Instance._dict_txt["BuyBackDialogTitle"];
    }

    internal static string _GetOpenBoxText()
    {
        return _Instance._dict_txt["OpenBoxText"];
    }

    public static string _GetLockText()
    {
        return _Instance._dict_txt["LockText"];
    }   
    public static string _GetGuideDiedText()
    {
        return _Instance._dict_txt["GuideDiedText"];
    }
    public static string _GetGuideRankingText()
    {
        return _Instance._dict_txt["GuideRankingText"];
    }
    public static string _GetGuideLoginText()
    {
        return _Instance._dict_txt["GuideLoginText"];
    }
    public static string _GetGuideChallengeText()
    {
        return _Instance._dict_txt["GuideChallengeText"];
    }
    public static string _GetGuideRoleText()
    {
        return _Instance._dict_txt["GuideRoleText"];
    }
    public static string _GetGuideOtherText(int index)
    {
        return _GetTxt("GuideOtherText" + index);
    }
    public static string _GetCACoinDeficientText()
    {
        return _GetTxt("CACoinDeficientText");
    }
    public static string _GetNetErrorText()
    {
        return _GetTxt("NetErrorText");
    }
    public static string _GetUnOpeningRankingText()
    {
        return _GetTxt("UnOpeningRankingText");
    }
    public static string _GetTaskLockedText()
    {
        return _GetTxt("TaskLockedText");
    }
    public static string _GetTaskUnfinishedText()
    {
        return _GetTxt("TaskUnfinishedText");
    }
    public static string _GetRoleExistText()
    {
        return _GetTxt("RoleExistText");
    }
    public static string _GetRoleNameText(int index)
    {
        // Role names are numbered keys, "RoleNameText0", "RoleNameText1" and so on.
        return _GetTxt("RoleNameText" + index);
    }
    public static string _GetTaskUnLockedPushText()
    {
        return _GetTxt("TaskUnLockedPushText");
    }
    public static string _GetPushText(bool isOn)
    {
        // This selects "BTNText_PushOn" or "BTNText_PushOff".
        return _GetTxt("BTNText_Push" + (isOn ? "On" : "Off"));
    }
    public static string _GetRestoreSuccessText()
    {
        return _GetTxt("RestoreSuccessText");
    }
    public static string _GetGuestLoginText()
    {
        return _GetTxt("GuestLoginText");
    }
    public static string _GetUseBoostTitle()
    {
        return _GetTxt("UseBoostTitle");
    }
    public static string _GetVideoErrorText()
    {
        return _GetTxt("VideoErrorText");
    }
    public static Sprite _GetSprite(string key)
    {
        return _Instance._dict_sprite[key];
    }
    public static Sprite _GetBreakRecordSprite()
    {
        return _Instance._dict_sprite["打破纪录"];
    }
}
