/*
 * Shows a three-option purchase popup under TipUI, with Left, Right and Bottom panels that each
 * have a button, plus a banner image. The constructor does the fixed view lookup and button wiring
 * once. _Set fills the icons, texts and right-button face for a property type, stores one callback
 * per button and starts the intro coroutine. The coroutine pops the panels in over 0.5 s and then
 * spins the three backgrounds every frame until _HideView's fade completes, stops it, deactivates
 * the dialog and clears every callback. Show and hide share the tween and coroutine fields, so a
 * new show cancels a pending hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;

public sealed class _IAPDialog
{
    RectTransform _trf;
    CanvasGroup _canvasGroup;


    Image _tip;

    Transform _left;
    Transform _leftBG;
    Image _leftIcon;
    Button _leftButton;
    Text _leftButtonText;

    Transform _right;
    Transform _rightBG;
    Image _rightIcon;
    Button _rightButton;
    GameObject _rightText;
    GameObject _rightImage;
    Text _rightPrice;

    Transform _bottom;
    Transform _bottomBG;
    Button _bottomButton;

    IEnumerator _animRoutine;
    Sequence animSequence;

    public _IAPDialog()
    {
        _CreateView();
        _CreateCtrl();
    }

    event Action _OnLeft;
    event Action _OnRight;
    event Action _OnBottom;

    void _CreateView()
    {
        Transform trf = GameObject.Find("TipUI").transform;

        _trf = trf.Find("Tip/IAPDialog") as RectTransform;
        _canvasGroup = _trf.GetComponent<CanvasGroup>();
        _tip = Handel.GetComponentInChild<Image>(_trf, "Tip");

        _left = _trf.Find("Left");
        _leftBG = _left.Find("BG");
        _leftIcon = Handel.GetComponentInChild<Image>(_left, "Icon");
        _leftButton = Handel.GetComponentInChild<Button>(_left, "Button");
        _leftButtonText = Handel.GetComponentInChild<Text>(_leftButton.transform, "Text");

        _right = _trf.Find("Right");
        _rightBG = _right.Find("BG");
        _rightIcon = Handel.GetComponentInChild<Image>(_right, "Icon");
        _rightButton = Handel.GetComponentInChild<Button>(_right, "Button");
        _rightText = _rightButton.transform.Find("Text").gameObject;
        _rightImage = _rightButton.transform.Find("Image").gameObject;
        _rightPrice = Handel.GetComponentInChild<Text>(_rightButton.transform, "Price");

        _bottom = _trf.Find("Bottom");
        _bottomBG = _bottom.Find("BG");
        _bottomButton = Handel.GetComponentInChild<Button>(_bottom, "Button");
    }
    void _ShowView()
    {
        // Restarting keeps only one background-spinning loop alive per dialog.
        _Main.Stop(_animRoutine);
        _animRoutine = _AnimRoutine();
        _Main.Do(_animRoutine);
    }
    IEnumerator _AnimRoutine()
    {
        _AudioHandle._Instance._ShowDialog();
        _Mask._Instance._Show();

        // Killing tweens before resetting cancels any hide fade still running, whose completion
        // would otherwise deactivate the dialog mid-show.
        _canvasGroup.DOKill();
        _canvasGroup.alpha = 0;

        _tip.DOKill();
        _tip.transform.DOKill();
        _tip.color = new Color(1, 1, 1, 0);
        _tip.transform.localScale = Vector3.zero;

        _left.DOKill();
        _right.DOKill();
        _bottom.DOKill();
        _left.localScale = 0.3f * Vector3.one;
        _right.localScale = 0.3f * Vector3.one;
        _bottom.localScale = 0.3f * Vector3.one;
        _left.localEulerAngles = new Vector3(0, 0, 120f);
        _right.localEulerAngles = new Vector3(0, 0, 120f);
        _bottom.localEulerAngles = new Vector3(0, 0, 120f);

        // The side backgrounds restart from the same fixed tilt on each show and the bottom one
        // from zero, since the spin loop leaves them wherever it stopped.
        _leftBG.localEulerAngles = new Vector3(0, 0, -12.0263f);
        _rightBG.localEulerAngles = new Vector3(0, 0, -12.0263f);
        _bottomBG.localEulerAngles = Vector3.zero;

        if (animSequence != null)
            animSequence.Kill();
        animSequence = DOTween.Sequence();
        //背景弹出
        animSequence.Insert(0, _canvasGroup.DOFade(1, 0.5f));
        //大小
        animSequence.Insert(0, _tip.DOFade(1, 0.3f));
        // The banner overshoots to 1.08 by 0.3 s and settles back to 1 at 0.4 s, inside the 0.5 s
        // intro.
        animSequence.Insert(0, _tip.transform.DOScale(1.08f * Vector3.one, 0.3f));
        animSequence.Insert(0.3f, _tip.transform.DOScale(Vector3.one, 0.1f));
        animSequence.Insert(0, _left.DOScale(Vector3.one, 0.5f));
        animSequence.Insert(0, _right.DOScale(Vector3.one, 0.5f));
        animSequence.Insert(0, _bottom.DOScale(Vector3.one, 0.5f));
        //旋转
        animSequence.Insert(0, _left.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack));
        animSequence.Insert(0, _right.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack));
        animSequence.Insert(0, _bottom.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack));

        _trf.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

       
        _Mask._Instance._Hide();

        // Each background turns 10 degrees per second about the back axis; the loop ends only
        // through _Main.Stop.
        while (true)
        {
            _leftBG.Rotate(Vector3.back, 10 * Time.deltaTime);
            _rightBG.Rotate(Vector3.back, 10 * Time.deltaTime);
            _bottomBG.Rotate(Vector3.back, 10 * Time.deltaTime);
            yield return null;
        }
    }
    public void _HideView()
    {
        _Mask._Instance._Show();

        // The banner's scale is not tweened here; the next show resets it to zero.
        _left.DOScale(Vector3.one * 0.3f, 0.4f);
        _right.DOScale(Vector3.one * 0.3f, 0.4f);
        _bottom.DOScale(Vector3.one * 0.3f, 0.4f);
        _tip.DOFade(0, 0.4f);
        // Only this fade's completion stops the loop, deactivates the dialog and clears the
        // callbacks, so the callbacks stay set during the 0.4 s fade.
        _canvasGroup.DOFade(0, 0.4f).OnComplete(() =>
        {
            _Main.Stop(_animRoutine);
            _Mask._Instance._Hide();
            _trf.gameObject.SetActive(false);
            _OnLeft = null;
            _OnRight = null;
            _OnBottom = null;
        });
    }
    void _OnLeftClick()
    {
        Tools.DoAction(_OnLeft);
    }
    void _OnRightClick()
    {
        Tools.DoAction(_OnRight);
    }
    void _OnBottomClick()
    {
        Tools.DoAction(_OnBottom);
    }
    void _CreateCtrl()
    {
        _leftButton.onClick.AddListener(_OnLeftClick);
        _rightButton.onClick.AddListener(_OnRightClick);
        _bottomButton.onClick.AddListener(_OnBottomClick);
    }
    public void _Set(PropertyType type, string leftPrice, Action onLeft, bool hideOnLeft, int rightType, string rightPirce, Action onRight, bool hideOnRight, Action onBottom, bool hideOnBottom)
    {
        // Role types return here before anything is set or displayed.
        if (type == PropertyType.Role)
            return;

        // Boost picks one banner sprite; every other non-Role type picks the second.
        _tip.sprite = _LanguageHandle._GetSprite(type == PropertyType.Boost ? "加分球文案" : "复活球文案");
        _tip.SetNativeSize();

        // Both icons come from the same config array indexed by the enum's integer value, so the
        // array must cover every value passed here.
        _leftIcon.sprite = _Config._Instance._道具图标[(int)type];
        _rightIcon.sprite = _Config._Instance._道具图标[(int)type];

        _leftButtonText.text = leftPrice;

        // Each hide flag appends _HideView after the caller's callback, so on click the callback
        // runs before the hide starts.
        _OnLeft = onLeft;
        if (hideOnLeft)
            _OnLeft += _HideView;

        // All three right-button faces are hidden first. Exactly one is then shown for rightType
        // 0, 1 or 2, and none for any other value. rightPirce is used only for 2.
        _rightText.SetActive(false);
        _rightImage.SetActive(false);
        _rightPrice.gameObject.SetActive(false);

        switch (rightType)
        {
            case 0:
                _rightText.SetActive(true);
                break;
            case 1:
                _rightImage.SetActive(true);
                break;
            case 2:
                _rightPrice.text = rightPirce;
                _rightPrice.gameObject.SetActive(true);
                break;
            default:
                break;
        }
        _OnRight = onRight;
        if (hideOnRight)
            _OnRight += _HideView;

        _OnBottom = onBottom;
        if (hideOnBottom)
            _OnBottom += _HideView;

        _ShowView();
    }
}
