/*
 * Shows and hides the GameObject of _trf, which a subclass must set. _OnShow fires after
 * activation and _OnHide fires before deactivation, so handlers always see the object active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _View
{
    public event Action _OnShow;
    public event Action _OnHide;

    protected RectTransform _trf;

    public virtual void _Show()
    {
        _trf.gameObject.SetActive(true);
        Tools.DoAction(_OnShow);
    }

    public virtual void _Hide()
    {
        Tools.DoAction(_OnHide);
        _trf.gameObject.SetActive(false);
    }
}
