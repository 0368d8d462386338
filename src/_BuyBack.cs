/*
 * A game state that offers a revive after the player dies. Each start of the father state clears
 * two flags that record whether the credit revive and the item revive have been used. Each entry
 * into this state reloads the saved revive count, and _InitView then picks an offer. A player who
 * has not passed the guide gets only the guide message. After that the order is: the item revive
 * while items remain, then the credit revive, then the store, and game over once nothing is left.
 * Accepting calls _BuyBack_Buy and declining calls _BuyBack_GameOver. The store and login paths
 * come back to _InitView after 0.5 s.
 */
using Dranovex.CalvoRo;
using Obberel;
using UnityEngine;

public class _BuyBack : _State
{
    private _Game _father;

    private bool _hasCABuy;
    private bool _hasBallBuy;

    private int _remain;
    public _BuyBack(_Game father)
    {
        _father = father;
        // _UpdateModel is subscribed to _OnStart before _InitView, so _remain is current when the
        // offer is chosen.
        _CreateModel();
        _CreateView();
    }

    private void _CreateModel()
    {
        _father._OnStart += _InitModel;

        _OnStart += _UpdateModel;
    }
    private void _InitModel()
    {
        _hasCABuy = false;
        _hasBallBuy = false;
    }
    private void _UpdateModel()
    {
        _remain = PlayerPrefs.GetInt("prefPropertyBuyBackNum");
    }

    private void _CreateView()
    {
        _OnStart += _InitView;
    }
    private void _InitView()
    {
        // Once both kinds of revive have been used since the father started, death ends the game
        // with no offer.
        if (_hasCABuy && _hasBallBuy)
        {
            _father._BuyBack_GameOver();
            return;
        }
        // Until prefPassedGuide reaches 1, a death shows only the guide message, which leads to
        // _BuyBack_Guide.
        if (PlayerPrefs.GetInt(_Config._prefPassedGuide) < 1)
        {
            _Tip._Instance._dialogTip._Set(_LanguageHandle._GetGuideDiedText(), _GuideBack, true);
            return;
        }

        // The item revive is offered first. The credit revive comes only after the item has been
        // used or when none are left.
        if (!_hasBallBuy && _remain > 0)
        {
            _UseBall();
        }
        else if (!_hasCABuy)
        {
            _UseCA();
        }
        else if (!_hasBallBuy && _Config._iapReviesInfo != null && _Config._iapRevieInfo != null)
        {
            _ShowIAPDialog();
        }
        else
        {
            _DontBuy();
        }
    }

    private void _UseBall()
    {
        System.Action useBall = delegate
        {
            // Saves the reduced count and sets _hasBallBuy before reviving, so the item offer is
            // not made again in this run.
            PlayerPrefs.SetInt("prefPropertyBuyBackNum", _remain -= 1);
            _hasBallBuy = true;
            _Buy();
        };

        _Tip._Instance._usePropertyDialog._Set(PropertyType.BuyBack, _remain, useBall, true, _DontBuy, true);
    }

    private void _UseCA()
    {
        System.Action showCaCoinDialog;
        // Guests go straight to the credit charge. Other user types get a login prompt first, and
        // its cancel path returns to _InitView.
        if(CalvoRoHandle.GetUserType() == UserType.Guest)
        {
            showCaCoinDialog = _CABuyBack;
        }
        else
        {
            showCaCoinDialog = delegate
            {
                System.Action login = delegate
                {
                    // _OnCAClose removes these handlers and then calls _InitView.
                    CalvoRoHandle.onUserCenterClose += _OnCAClose;
                    CalvoRoHandle.onLogin += CalvoRoHandle.HideUserCenter;
                    CalvoRoHandle.onRegister += CalvoRoHandle.HideUserCenter;
                    CalvoRoHandle.ShowUserCenter();
                };
                _Tip._Instance._buyBackDialog._HideView();
                _Main._Instance.WaitThenDo(0.5f, delegate
                {
                    _Tip._Instance._2btn_dialogTip._Set(_LanguageHandle._GetGuestLoginText(), login, true, delegate
                    {
                        _Main._Instance.WaitThenDo(0.5f, _InitView);
                    }, true);
                });
            };
        }

        // The credit cost is read from _Config's 买活消耗平台币 and passed to the dialog.
        _Tip._Instance._buyBackDialog._Set(BuyBackType.CA, showCaCoinDialog, false, _DontBuy, true, _Config._Instance._买活消耗平台币);
    }

    private void _CABuyBack()
    {
        // Charges the same 买活消耗平台币 amount. Success sets _hasCABuy, so the credit revive is not
        // offered again in this run.
        CalvoRoHandle.ConsumeCredit(_Config._Instance._买活消耗平台币, "买活消耗", delegate (int value)
        {
            _hasCABuy = true;
            _Buy();
            _Tip._Instance._buyBackDialog._HideView();
        }, delegate (Error error)
        {
            _Tip._Instance._buyBackDialog._HideView();
            _Main._Instance.WaitThenDo(0.5f, delegate
            {
                // A 10020 error shows the credit-shortage text, and closing it ends the game.
                // Other errors offer a retry or game over.
                if (error.code == 10020)
                {
                    _Tip._Instance._dialogTip._Set(_LanguageHandle._GetCACoinDeficientText(), _DontBuy, true);
                }
                else
                {
                    _Tip._Instance._2btn_dialogTip._Set(_LanguageHandle._GetNetErrorText(), _CABuyBack, true, _DontBuy, true);
                }                
            });
        });
    }

    private void _OnCAClose()
    {
        CalvoRoHandle.onUserCenterClose -= _OnCAClose;
        CalvoRoHandle.onLogin -= CalvoRoHandle.HideUserCenter;
        CalvoRoHandle.onRegister -= CalvoRoHandle.HideUserCenter;
        _InitView();
    }

    private void _UseVideo()
    {
    }

    private void _VideoBuyBack()
    {
    }

    private void _ShowIAPDialog()
    {
        // Offers the ten-revive pack and the single revive together, each with its queried price
        // string, plus a decline that ends the game.
        _Tip._Instance._iapDialog._Set(PropertyType.BuyBack, _Config._iapReviesInfo.priceStr, _IAPBuyRevies, false, 2, _Config._iapRevieInfo.priceStr, _IAPBuyRevie, false, _DontBuy, true);
    }

    private void _IAPBuyRevies()
    {
        CalvoRoHandle.Buy(_Config._iapReviesID, delegate(IAPSuccessInfo info)
        {
            AppLogger.onBuy(info.service, _Config._iapReviesInfo.name, 1, _Config._iapReviesInfo.price, "@last");
            // A bought pack only raises the saved count. _InitView then sees _hasBallBuy still
            // false and _remain above 0, so it offers the item revive.
            _remain += 10;
            PlayerPrefs.SetInt("prefPropertyBuyBackNum", _remain);
            _Tip._Instance._iapDialog._HideView();
            _Main._Instance.WaitThenDo(0.5f, _InitView);
        });
    }

    private void _IAPBuyRevie()
    {
        CalvoRoHandle.Buy(_Config._iapRevieID, delegate (IAPSuccessInfo info)
        {
            AppLogger.onBuy(info.service, _Config._iapRevieInfo.name, 1, _Config._iapRevieInfo.price, "@last");
            // Same path as the pack, but adds a single revive.
            _remain += 1;
            PlayerPrefs.SetInt("prefPropertyBuyBackNum", _remain);
            _Tip._Instance._iapDialog._HideView();
            _Main._Instance.WaitThenDo(0.5f, _InitView);
        });
    }

    private void _DontBuy()
    {
        _father._BuyBack_GameOver();
    }

    private void _Buy()
    {
        _father._BuyBack_Buy();
    }

    private void _GuideBack()
    {
        _father._BuyBack_Guide();
    }
}
