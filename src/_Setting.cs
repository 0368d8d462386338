/*
 * Settings state whose constructor builds model, then view, then controller. View creation
 * subscribes to the model's _pushSet, and the controller uses the view's buttons.
 */
using Dranovex.CalvoRo;
using UnityEngine;
using Dranovex.ADSDK;

public partial class _Setting : _State
{
    _Normal _father;
    _SettingView _view;

    public _Setting(_Normal father) 
    {
        _father = father;
        _CreateModel();
        _CreateView();
        _CreateCtrl();
    }
}
