/*
 * Runs the role-selection screen as a _State. The constructor creates the model, then the view,
 * then the controls, because the controls subscribe to objects made in the earlier steps. The
 * model is a role-ticket count saved in PlayerPrefs. The spin button uses a ticket or spends
 * credit, or just spins when every role is unlocked. The spin result either reports a duplicate or
 * unlocks the role and shows it in a tip panel. Confirming the tip restores the list. The choose
 * button saves the selected unlocked role and returns to the parent state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dranovex.CalvoRo;
public class _Role : _State
{
    /// <summary>
    /// The parent state; _ChooseRole hands its _Role_GoHome to the list's exit animation.
    /// </summary>
    _Normal
        _father;
    _ViewModel<int>
        _propertyRoleNum;

    void _CreateModel()
    {
        _propertyRoleNum = new _ViewModel<int>();
        _propertyRoleNum._OnChange += (value) => { PlayerPrefs.SetInt("prefPropertyRoleNum", value); };
        // The ticket count is reloaded from PlayerPrefs on every start, not only at construction.
        _OnStart += _InitModel;
    }
    void _InitModel()
    {
        _propertyRoleNum._Value = PlayerPrefs.GetInt("prefPropertyRoleNum");
    }
    RectTransform
        _trf;
    RoleList
        _list_role;
    Button
        _btn_Spin;
    Button
        _btn_Choose;
    RectTransform
        _rtf_Choose;
    RawImage
        _rImg_Choose;
    Animator
        _anim_Choose;
    Text
        _txt_Num;
    Image
        _img_SpinIcon;
    RectTransform
        _rtf_Spin;
    Transform
        _plane_ShowRole;
    Animator
        _anim_ShowRole;
    Transform
        _table_ShowRole;
    Text
        _txt_Name;
    Button
        _btn_Confirm;
    Button
        _btn_Share;
    void _ShowView()
    {
        _trf.gameObject.SetActive(true);
    }
    void _HideView()
    {
        _list_role._Hide();
        _trf.gameObject.SetActive(false);
    }
    void _CreateView()
    {
        Transform
            trf_UI =
                GameObject.Find("UI").transform;
        _trf = trf_UI.Find("Role") as RectTransform;
        _OnStart += _ShowView;
        _OnStop += _HideView;

        _list_role = Handel.GetComponentInChild<RoleList>(_trf, "_list_role");
        _list_role._SetData(_Main._Instance._roleCtrl._roles);
        // Each start scrolls the list to the saved role; with no saved index, GetInt gives 0.
        _OnStart += () => { _list_role.InitValue(PlayerPrefs.GetInt("prefRoleNowIndex")); };

        // Buttons are disabled while the list is being dragged or spun and enabled again when it
        // finishes moving.
        _list_role._onStartCtrl += _TurnOffBtn;
        _list_role._onFinishMove += _TurnOnBtn;

        _btn_Spin = Handel.GetComponentInChild<Button>(_list_role.transform, "内环/按钮");

        _rtf_Choose = _trf.Find("_btn_Choose") as RectTransform;

        _btn_Choose = _rtf_Choose.GetComponent<Button>();
        _anim_Choose = _btn_Choose.GetComponent<Animator>();
        _rImg_Choose = _btn_Choose.GetComponent<RawImage>();


        _OnStart += () =>
        {
            _rtf_Choose.DOKill();
            // On start the choose button slides to x = -127.7998. _ChooseRole slides it back to
            // +127.7998 when leaving.
            _rtf_Choose.DOAnchorPosX(-127.7998f, 0.5f, false)
            .SetEase(Ease.OutQuad);
        };
        _OnStart += () =>
        {
            _rImg_Choose.texture = _Config._Instance._开始按钮;
            _rImg_Choose.rectTransform.sizeDelta = new Vector2(103.3937f, 129.4394f);
        };

        _rtf_Spin = _list_role.transform.Find("内环/UI/_txt_Spin") as RectTransform;
        _txt_Num = Handel.GetComponentInChild<Text>(_list_role.transform, "内环/UI/_txt_Num");
        _img_SpinIcon = Handel.GetComponentInChild<Image>(_txt_Num.transform, "_img_SpinIcon");

        _OnStart += _CheckSpinText;

        _plane_ShowRole = _trf.Find("_plane_ShowRole");

        _anim_ShowRole = _plane_ShowRole.GetComponent<Animator>();

        _OnStop += _HideTip;

        _table_ShowRole = _plane_ShowRole.Find("_img_RoleIcon/Table");

        _btn_Confirm = Handel.GetComponentInChild<Button>(_plane_ShowRole, "UI/_btn_Confirm");
        _btn_Share = Handel.GetComponentInChild<Button>(_plane_ShowRole, "UI/_btn_Share");

        _txt_Name = Handel.GetComponentInChild<Text>(_plane_ShowRole, "UI/_txt_Name");
    }

    void _CheckSpinText()
    {
        if (_Main._Instance._roleCtrl._UnlockedAll())
        {
            _txt_Num.gameObject.SetActive(false);
            // With every role unlocked the count is hidden and the spin label moves down from y
            // 19.1 to -6 to sit alone.
            _rtf_Spin.anchoredPosition = new Vector2(86, -6);
        }
        else
        {
            _txt_Num.gameObject.SetActive(true);
            _rtf_Spin.anchoredPosition = new Vector2(86, 19.1f);
        }
    }
    void _TurnOffBtn()
    {
        _btn_Spin.enabled = false;
        _btn_Choose.enabled = false;
        _anim_Choose.enabled = false;
        // Killing the running tween first keeps the shrink from fighting a scale-in still in
        // progress from _TurnOnBtn.
        _btn_Choose.transform.DOKill();
        _btn_Choose.transform.DOScale(Vector3.zero, 0.2f);
    }
    void _TurnOnBtn()
    {
        _btn_Spin.enabled = true;
        _btn_Choose.enabled = true;

        // An unlocked role shows the start texture at a fixed size; a locked one shows the back
        // texture at its native size.
        if (_Main._Instance._roleCtrl._roles[_list_role._nowRoleIndex].isUnlocked)
        {
            _rImg_Choose.texture = _Config._Instance._开始按钮;
            _rImg_Choose.rectTransform.sizeDelta = new Vector2(103.3937f, 129.4394f);
        }
        else
        {
            _rImg_Choose.texture = _Config._Instance._返回按钮;
            _rImg_Choose.SetNativeSize();
        }

        _btn_Choose.transform.DOKill();
        _btn_Choose.transform.DOScale
        (
            Vector3.one,
            0.2f
        )
        .OnComplete(() =>
        {
            // The button animator is switched back on only after the scale-in completes, so it
            // does not override the tween.
            _anim_Choose.enabled = true;
        });
    }
    void _OnPropertyRoleChange(int num)
    {
        // With 3 tickets the label reads "×3" next to the ticket icon. At 0 or less it shows the
        // credit icon and the spin price.
        if (num > 0)
        {
            _img_SpinIcon.sprite = _Config._Instance._角色券图标;
            _txt_Num.text = "×" + num;
        }
        else
        {
            _img_SpinIcon.sprite = _Config._Instance._平台币图标;
            _txt_Num.text = _Config._Instance._扭蛋机消耗平台币.ToString();
        }
    }
    void _ShowTip(int index)
    {
        _AudioHandle._Instance._UnlockRole();
        _Main._Instance._roleCtrl._Show(_table_ShowRole, index);
        _txt_Name.text = _Main._Instance._roleCtrl._roles[index].name;
        _list_role._OnContentAlphaChangeOver();

        // The role material is made fully transparent and then faded to opaque over 0.2 seconds.
        _Config._Instance._角色材质球.color = new Color(1, 1, 1, 0);
        _Config._Instance._角色材质球.DOFade(1, 0.2f);

        _plane_ShowRole.gameObject.SetActive(true);

        _Main._Instance._roleCtrl._roles[index]._anim.Play("待机");
    }
    void _HideTip()
    {
        // The check lets _OnStop call this unconditionally; it does nothing when the tip panel is
        // already closed.
        if (_plane_ShowRole.gameObject.activeSelf)
        {
            _CheckSpinText();
            _TurnOnBtn();

            // The role model moves from the tip's table back onto the current list item.
            _Main._Instance._roleCtrl._Hide(_list_role._nowRoleIndex);
            _Main._Instance._roleCtrl._Show(_list_role._GetNowItem().table, _list_role._nowRoleIndex);

            _anim_ShowRole.Play("Init");
            // Update(0) applies the Init state at once, so the next time the panel opens it starts
            // from the beginning.
            _anim_ShowRole.Update(0);
            _plane_ShowRole.gameObject.SetActive(false);
        }

    }
    void _CreateCtrl()
    {
        _propertyRoleNum._OnChange += _OnPropertyRoleChange;
        _btn_Spin.onClick.AddListener(_Spin);
        _btn_Choose.onClick.AddListener(_ChooseRole);
        _btn_Confirm.onClick.AddListener(_TipConfirm);
        _btn_Share.onClick.AddListener(_TipShare);
    }
    void _ChooseRole()
    {
        _rtf_Choose.DOKill();
        _rtf_Choose.DOAnchorPosX(127.7998f, 0.5f, false)
        .SetEase(Ease.OutQuad);
        // Only an unlocked role is saved; choosing a locked one leaves the previously saved index
        // in place.
        if (_Main._Instance._roleCtrl._roles[_list_role._nowRoleIndex].isUnlocked)
        {
            PlayerPrefs.SetInt("prefRoleNowIndex", _list_role._nowRoleIndex);
        }
        _list_role._PlayAnim_Out(_father._Role_GoHome);
    }
    void _Spin()
    {
        _AudioHandle._Instance._Click();
        _list_role._PlayAnim_OnSpinClick(() =>
        {
            _TurnOffBtn();
            // When all roles are unlocked the spin is only for show: the index comes from
            // _GetARoleIndex(false) and the result just re-enables the buttons.
            if (_Main._Instance._roleCtrl._UnlockedAll())
            {
                _list_role._PlayAnim_Spin(_Main._Instance._roleCtrl._GetARoleIndex(false),
                    (index) =>
                    {
                        _TurnOnBtn();
                    }
                );
            }
            else
            {
                if (_propertyRoleNum._Value > 0)
                {
                    // A ticket is used up before the spin starts, and the result goes to _GetRole.
                    _propertyRoleNum._Value--;
                    _list_role._PlayAnim_Spin(_Main._Instance._roleCtrl._GetARoleIndex(true), _GetRole);
                }
                else
                {
                    _CASpin();
                }
            }
        });
    }
    void _CASpin()
    {
        // Guests get a login prompt instead of a charge, and either button re-enables the
        // controls.
        if (CalvoRoHandle.GetUserType() == UserType.Guest)
        {
            _Tip._Instance._2btn_dialogTip._Set(_LanguageHandle._GetGuestLoginText(),
                () =>
                {
                    CalvoRoHandle.ShowUserCenter();
                    _TurnOnBtn();
                },
                true,
                () =>
                {
                    _TurnOnBtn();
                },
                true);
        }
        else
        {
            CalvoRoHandle.ConsumeCredit(_Config._Instance._扭蛋机消耗平台币, "扭蛋机抽奖",
            (value) =>
            {
                _TurnOffBtn();
                _list_role._PlayAnim_Spin(_Main._Instance._roleCtrl._GetARoleIndex(true), _GetRole);
            },
            (error) =>
            {
                // Error code 10020 shows the not-enough-credit dialog. Any other error offers a
                // retry that calls _CASpin again after 0.5 seconds.
                if (error.code == 10020)
                {
                    _Tip._Instance._dialogTip._Set(_LanguageHandle._GetCACoinDeficientText(),
                        _TurnOnBtn,
                        true);
                }
                else
                {
                    _Tip._Instance._2btn_dialogTip._Set(_LanguageHandle._GetNetErrorText(),
                        () =>
                        {
                            _Main._Instance.WaitThenDo(0.5f, _CASpin);
                        },
                        true,
                        _TurnOnBtn,
                        true);
                }
            });
        }
    }
    void _GetRole(int index)
    {
        // If the rolled role is already unlocked, a dialog says so; confirming it shows the mask
        // and pauses the normal music.
        if (_Main._Instance._roleCtrl._roles[index].isUnlocked)
        {
            _TurnOnBtn();
            _Tip._Instance._2btn_dialogTip._Set(_LanguageHandle._GetRoleExistText(), () =>
            {
                _Mask._Instance._Show();
                _AudioHandle._Instance._PauseBGM(true);
            },
            true, null, true);
        }
        else
        {
            // The role is unlocked first, then the list animates out, and only then does the tip
            // panel show the new role.
            _Main._Instance._roleCtrl._UnlockRole(index);
            _list_role._PlayAnim_Out(() =>
            {
                _ShowTip(index);
            });
        }
    }
    void _VideoSpin()
    {
    }
    void _TipConfirm()
    {
        _HideTip();
        _list_role._OnContentAlphaChangeStart();
        _list_role._PlayAnim_In();
    }
    void _TipShare()
    {
        _Tip._Instance._shareTip._ShareRole(_list_role._nowRoleIndex);
    }

    public _Role(_Normal father)
    {
        _father = father;

        // The order is required: _CreateCtrl subscribes to _propertyRoleNum from _CreateModel and
        // to the buttons found in _CreateView.
        _CreateModel();
        _CreateView();
        _CreateCtrl();
    }
}
