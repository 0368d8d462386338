/*
 * Titled two-button dialog at a fixed path for buying back. The title comes from the language
 * handler, and the positive button shows either a video marker or a number.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _BuyBackDialog : _GameDialog
{
    Text _txt_CANum;
    Transform _advideo;

    public _BuyBackDialog() : base("Tip/BuyBackDialog") { }

    protected override void _CreateView(string root, string path)
    {
        base._CreateView(root, path);
        _txt_CANum = Handel.GetComponentInChild<Text>(_trf, "BTN/Positive/_txt_CANum");
        _advideo = _trf.Find("BTN/Positive/ADVideo");
    }
    public void _Set(BuyBackType type, Action onPositive, bool hideOnPositive, Action onNegative, bool hideOnNegative = true, int num = 0)
    {
        _txt_Title.text = _LanguageHandle._GetBuyBackDialogTitle();
        // Video hides the count and shows the video child; any other type shows num, which
        // defaults to 0.
        if (type == BuyBackType.Video)
        {
            _txt_CANum.gameObject.SetActive(false);
            _advideo.gameObject.SetActive(true);
        }
        else
        {
            _txt_CANum.gameObject.SetActive(true);
            _txt_CANum.text = num.ToString();
            _advideo.gameObject.SetActive(false);
        }
        _Set(onPositive, hideOnPositive, onNegative, hideOnNegative);
    }
}
