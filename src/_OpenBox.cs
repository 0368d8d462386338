/*
 * Runs a box-opening state that draws a random property type, stores the reward count in
 * PlayerPrefs and shows its icon and text. Each draw is set on a _ViewModel, which fans out to
 * three _OnChange handlers in order: the pref update, the icon and the text. On start the view is
 * activated first and the draw runs after, because _ShowView is added to _OnStart before
 * _StartDraw. The button sends control back to the parent via _OpenBox_GoHome.
 */
using System;
using DG.Tweening;
using Dranovex.ADSDK;
using Dranovex.CalvoRo;
using UnityEngine;
using UnityEngine.UI;

public class _OpenBox : _State
{
    _Normal _father;
    _ViewModel<PropertyType> _type;

    RectTransform _trf;
    Animator _anim;
    Image _icon;
    Text _text;
    Button _btn;

    public _OpenBox(_Normal father)
    {
        _father = father;
        _CreateModel();
        _CreateView();
        _CreateCtrl();
    }

    void _CreateModel()
    {
        _type = new _ViewModel<PropertyType>();
        _type._OnChange += _AddType;
    }

    void _AddType(PropertyType type)
    {
        // Builds the pref key from the type name; for example, PropertyType.Role gives
        // "prefPropertyRoleNum".
        string key = "prefPropertyBoostNum".Replace("Boost",type.ToString());
        // Role always adds exactly 1, and every other type adds the configured reward count; a
        // missing key starts from 0.
        int num = PlayerPrefs.GetInt(key, 0) + (type == PropertyType.Role ? 1 : _Config._Instance._奖励道具的个数);
        PlayerPrefs.SetInt(key, num);
    }

    void _OnTypeChange_Icon(PropertyType type)
    {
        // The sprite array is indexed by the enum's integer value, so it needs an entry for each
        // value that can be drawn.
        _icon.sprite = _Config._Instance._道具图标[(int)type];
    }

    void _OnTypeChange_Text(PropertyType type)
    {
        // Uses the same 1-or-configured count as _AddType, so the text matches what was stored.
        _text.text = string.Format(_LanguageHandle._GetOpenBoxText(), type == PropertyType.Role ? 1 : _Config._Instance._奖励道具的个数,_LanguageHandle._GetPropertyName(type));
    }

    void _CreateView()
    {
        Transform UI = GameObject.Find("UI").transform;
        _trf = UI.Find("OpenBox") as RectTransform;
        _anim = _trf.GetComponent<Animator>();
        _icon = Handel.GetComponentInChild<Image>(_trf, "Icon");
        _type._OnChange += _OnTypeChange_Icon;
        _text = Handel.GetComponentInChild<Text>(_trf, "UI/Text");
        _type._OnChange += _OnTypeChange_Text;
        _btn = Handel.GetComponentInChild<Button>(_trf, "UI/Button");

        _OnStart += _ShowView;
        _OnStop += _HideView;
    }

    void _ShowView()
    {
        _trf.gameObject.SetActive(true);
        _AudioHandle._Instance._OpenBox();
    }

    void _HideView()
    {
        // Replaying the named state and evaluating it at zero time rewinds the animation before
        // deactivation, so the next show starts from its first frame.
        _anim.Play("获得道具");
        _anim.Update(0);
        _trf.gameObject.SetActive(false);
    }

    void _CreateCtrl()
    {
        _btn.onClick.AddListener(_GoHome);
        _OnStart += _StartDraw;
    }

    void _StartDraw()
    {
        // The upper bound is exclusive: with all roles unlocked the draw is 0 or 1, otherwise 0, 1
        // or 2.
        _type._Value = (PropertyType)new System.Random().Next(0, _Main._Instance._roleCtrl._UnlockedAll() ? 2 : 3);
    }
    public void _GoHome()
    {
        _father._OpenBox_GoHome();
    }
}
