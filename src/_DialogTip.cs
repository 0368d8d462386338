/*
 * One-button tip under TipUI that sets a title text and then shows itself through the inherited
 * single-callback _Set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _DialogTip : _1ButtonDialog
{
    protected Text _txt_Title;

    public _DialogTip() : base("TipUI", "Tip/DialogTip") { }

    protected override void _CreateView(string root, string path)
    {
        base._CreateView(root, path);

        _txt_Title = Handel.GetComponentInChild<Text>(_trf, "Content/Title");
    }
    public void _Set(string txt, Action onClick, bool hideOnClick)
    {
        _txt_Title.text = txt;
        _Set(onClick, hideOnClick);
    }
}
