/*
 * A game state that offers the boost item as a round begins. On each start it reloads the saved
 * boost count and sets a target score from the best score, then _CheckRemain picks one path. If
 * the target is positive and boosts remain, a use dialog appears. If none remain and the boost
 * price is known, a purchase dialog offers the store or platform credit. In every other case the
 * round starts normally. Each purchase path adds to the saved count and calls _CheckRemain again
 * after 0.5 s, which brings the player back to the use dialog.
 */
using Dranovex.CalvoRo;
using Obberel;
using UnityEngine;

public class _Boost : _State
{
    private _Game _father;
    private int _remain;
    private int _targetScore;
    private Animator _anim_Effect;
    public _Boost(_Game father)
    {
        _father = father;
        _CreateMVC();
    }

    private void _CreateMVC()
    {
        // The model is built before the control, so _UpdateModel is subscribed to _OnStart ahead
        // of _CheckRemain and the check sees fresh values.
        _CreateModel();
        _CreateView();
        _CreateCtrl();
    }

    private void _CreateModel()
    {
        _OnStart += _UpdateModel;
    }

    private void _UpdateModel()
    {
        _remain = PlayerPrefs.GetInt("prefPropertyBoostNum");
        // The result is truncated. A best score of 12 with 跳关系数 0.8 gives 9, while a best score of
        // 1 gives 0, and 0 skips the boost offer.
        _targetScore = (int)(_father._bestScore * _Config._Instance._跳关系数);
    }

    private void _CreateView()
    {
        Transform ui = GameObject.Find("UI").transform;
        _anim_Effect = ui.GetComponentInChild<Animator>("Game/UI1/冲刺道具");
    }

    private void _CreateCtrl()
    {
        _OnStart += _CheckRemain;
    }

    private void _DontUse()
    {
        _father._Boost_NormalStart();
    }

    private void _Use()
    {
        // Decrements _remain and saves the new count in a single statement.
        PlayerPrefs.SetInt("prefPropertyBoostNum", _remain -= 1);
        _father._Boost_BoostStart();
        _anim_Effect.gameObject.SetActive(true);
        // After 1.8 s the effect animator is put back at the start of "In", with Update(0)
        // applying that frame, and then the object is hidden.
        _Main._Instance.WaitThenDo(1.8f, delegate
        {
            _anim_Effect.Play("In");
            _anim_Effect.Update(0);
            _anim_Effect.gameObject.SetActive(false);
        });
    }

    private void _CheckRemain()
    {
        if (_targetScore > 0)
        {
            if (_remain > 0)
            {
                _Tip._Instance._usePropertyDialog._Set(PropertyType.Boost, _remain, _Use, true, _DontUse, true);
            }
            else
            {
                // _iapBoostsInfo is filled in by _Config._UpdatePrice. Until the price has
                // arrived, no purchase is offered and the round starts normally.
                if (_Config._iapBoostsInfo != null)
                {
                    _ShowIAPDialog();
                }
                else
                {
                    _DontUse();
                }
            }
        }
        else
        {
            _DontUse();
        }
    }

    private void _ShowIAPDialog()
    {
        _Tip._Instance._iapDialog._Set(PropertyType.Boost, _Config._iapBoostsInfo.priceStr, _IAPBuy, false, 0, null, _UseCACoinBuy, false, _DontUse, true);
    }

    private void _IAPBuy()
    {
        // A successful store purchase adds 10 boosts and saves them before the check runs again.
        CalvoRoHandle.Buy(_Config._iapBoostsID, delegate (IAPSuccessInfo info)
        {
            AppLogger.onBuy(info.service, _Config._iapBoostsInfo.name, 1, _Config._iapBoostsInfo.price, "@last");
            _remain += 10;
            PlayerPrefs.SetInt("prefPropertyBoostNum", _remain);
            _Tip._Instance._iapDialog._HideView();
            _Main._Instance.WaitThenDo(0.5f, _CheckRemain);
        });
    }

    private void _UseCACoinBuy()
    {
        // Guest users go straight to the credit purchase. Every other user type first gets a
        // prompt that opens the user center.
        if (CalvoRoHandle.GetUserType() == UserType.Guest)
        {
            _CACoinBuy();
        }
        else
        {
            System.Action login = delegate
            {
                // _OnCAClose removes these three handlers again, so closing the user center
                // unsubscribes them and goes back to _CheckRemain.
                CalvoRoHandle.onUserCenterClose += _OnCAClose;
                CalvoRoHandle.onLogin += CalvoRoHandle.HideUserCenter;
                CalvoRoHandle.onRegister += CalvoRoHandle.HideUserCenter;
                CalvoRoHandle.ShowUserCenter();
            };
            _Tip._Instance._iapDialog._HideView();
            _Main._Instance.WaitThenDo(0.5f, delegate
            {
                _Tip._Instance._2btn_dialogTip._Set(_LanguageHandle._GetGuestLoginText(), login, true, delegate
                {
                    _Main._Instance.WaitThenDo(0.5f, _CheckRemain);
                }, true);
            });
        }
    }

    private void _CACoinBuy()
    {
        // Spends 10 platform credits for one boost.
        CalvoRoHandle.ConsumeCredit(10, "购买1个加分球", delegate (int value)
        {
            _remain += 1;
            PlayerPrefs.SetInt("prefPropertyBoostNum", _remain);
            _Tip._Instance._iapDialog._HideView();
            _Main._Instance.WaitThenDo(0.5f, _CheckRemain);
        }, delegate (Error error)
        {
            _Tip._Instance._iapDialog._HideView();
            _Main._Instance.WaitThenDo(0.5f, delegate
            {
                // Error 10020 shows the credit-shortage text and then returns to the store dialog.
                // Any other error offers a retry or the store dialog.
                if (error.code == 10020)
                {
                    _Tip._Instance._dialogTip._Set(_LanguageHandle._GetCACoinDeficientText(), _ShowIAPDialog, true);
                }
                else
                {
                    _Tip._Instance._2btn_dialogTip._Set(_LanguageHandle._GetNetErrorText(), _CACoinBuy, true, _ShowIAPDialog, true);
                }                
            });
        });
    }

    private void _OnCAClose()
    {
        CalvoRoHandle.onUserCenterClose -= _OnCAClose;
        CalvoRoHandle.onLogin -= CalvoRoHandle.HideUserCenter;
        CalvoRoHandle.onRegister -= CalvoRoHandle.HideUserCenter;
        _CheckRemain();
    }
}
