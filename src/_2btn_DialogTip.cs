/*
 * Two-button dialog at a fixed TipUI path with a title text. Its public _Set writes the title and
 * then shows the dialog through the inherited two-callback _Set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _2btn_DialogTip : _2ButtonDialog
{
    protected Text _txt_Title;

    public _2btn_DialogTip() : base("TipUI", "Tip/_2btn_DialogTip") { }

    protected override void _CreateView(string root, string path)
    {
        base._CreateView(root, path);
        _txt_Title = Handel.GetComponentInChild<Text>(_trf, "Content/Title");
        _btn_Positive = Handel.GetComponentInChild<Button>(_trf, "BTN/Positive");
    }
    public void _Set(string txt, Action onPositive, bool hideOnPositive, Action onNegative, bool hideOnNegative)
    {
        _txt_Title.text = txt;
        _Set(onPositive, hideOnPositive, onNegative, hideOnNegative);
    }
}
