/*
 * Adds a Positive button to the one-button dialog. View lookup and click wiring extend the base
 * steps, and _Set stores the positive callback before handing off to the base _Set, which shows
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _2ButtonDialog : _1ButtonDialog
{
    protected Button _btn_Positive;

    public _2ButtonDialog(string root, string path) : base(root, path) { }

    protected event Action _OnPositive;

    protected override void _CreateView(string root, string path)
    {
        base._CreateView(root, path);
        _btn_Positive = Handel.GetComponentInChild<Button>(_trf, "BTN/Positive");
    }
    public override void _HideView()
    {
        base._HideView();

        // The positive callback is cleared at once, while the base clears the negative one only
        // after the fade finishes.
        _OnPositive = null;
    }
    protected override void _CreateCtrl()
    {
        base._CreateCtrl();

        _btn_Positive.onClick.AddListener(_OnPositiveClick);
    }
    protected void _OnPositiveClick()
    {
        Tools.DoAction(_OnPositive);
    }
    protected void _Set(Action onPositive, bool hideOnPositive, Action onNegative, bool hideOnNegative)
    {
        _OnPositive = onPositive;
        if (hideOnPositive)
            _OnPositive += _HideView;
        _Set(onNegative, hideOnNegative);
    }
}
