/*
 * Drives a one-button popup found in the scene. The constructor finds the view under the given
 * root and path and then wires the Negative button. _Set stores the callback, can chain _HideView
 * after it, and starts an intro coroutine that pops the dialog in over 0.5 s and then spins its
 * background. _HideView shrinks and fades the dialog. Only when that fade completes does it stop
 * the coroutine, deactivate the view and drop the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;

public class _1ButtonDialog
{
    protected RectTransform _trf;
    protected Button _btn_Negative;
    protected CanvasGroup _canvasGroup;
    Sequence animSequence;
    IEnumerator _animRoutine;
    Transform _tf_bg;

    /// <summary>
    /// Both virtual steps run here, so subclass overrides execute before any subclass constructor
    /// body and can use only the arguments.
    /// </summary>
    public _1ButtonDialog(string root, string path)
    {
        _CreateView(root, path);
        _CreateCtrl();
    }

    protected event Action _OnNegative;

    protected virtual void _CreateView(string root, string path)
    {
        Transform trf = GameObject.Find(root).transform;

        _trf = trf.Find(path) as RectTransform;
        _canvasGroup = _trf.GetComponent<CanvasGroup>();
        _tf_bg = _trf.Find("BG");

        _btn_Negative = Handel.GetComponentInChild<Button>(_trf, "BTN/Negative");
    }
    protected void _ShowView()
    {
        // Stopping the previous routine first means repeated shows never leave two loops rotating
        // the background.
        _Main.Stop(_animRoutine);
        _animRoutine = _AnimRoutine();
        _Main.Do(_animRoutine);
    }
    IEnumerator _AnimRoutine()
    {
        _AudioHandle._Instance._ShowDialog();
        _Mask._Instance._Show();

        // Killing these tweens first cancels a hide fade still running, so its completion never
        // deactivates the dialog that is being shown.
        _canvasGroup.DOKill();
        _canvasGroup.alpha = 0;

        _trf.DOKill();
        _trf.localScale = 0.3f * Vector3.one;
        _trf.localEulerAngles = new Vector3(0, 0, 120f);

        _tf_bg.localEulerAngles = Vector3.zero;

        if (animSequence != null)
            animSequence.Kill();
        animSequence = DOTween.Sequence();
        //背景弹出
        animSequence.Insert(0, _canvasGroup.DOFade(1, 0.5f));
        animSequence.Insert(0, _trf.DOScale(Vector3.one, 0.5f));
        animSequence.Insert(0, _trf.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack));

        _trf.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

   

        _Mask._Instance._Hide();

        // The background turns 10 degrees per second until _Main.Stop is called by _HideView or a
        // later _ShowView.
        while (true)
        {
            _tf_bg.Rotate(Vector3.back, 10 * Time.deltaTime);
            yield return null;
        }
    }
    public virtual void _HideView()
    {
        _Mask._Instance._Show();

        _trf.DOScale(Vector3.one * 0.3f, 0.4f);
        _canvasGroup.DOFade(0, 0.4f).OnComplete(() =>
        {
            _Main.Stop(_animRoutine);
            _Mask._Instance._Hide();
            _trf.gameObject.SetActive(false);
            _OnNegative = null;
        });
    }
    protected virtual void _CreateCtrl()
    {
        _btn_Negative.onClick.AddListener(_OnNegativeClick);
    }
    protected void _OnNegativeClick()
    {
        Tools.DoAction(_OnNegative);
    }
    protected void _Set(Action onNegative, bool hideOnNegative)
    {
        _OnNegative = onNegative;
        // _HideView is appended after the caller's callback, so on click the callback runs first.
        if (hideOnNegative)
            _OnNegative += _HideView;
        _ShowView();
    }
}
