/*
 * Lazily created singleton that builds one of each dialog and tip in its constructor and exposes
 * them as read-only fields. _HideAllTip hides the plain, two-button and share tips.
 */
using UnityEngine;

public class _Tip
{
	private static _Tip _instance;
	public readonly _UsePropertyDialog _usePropertyDialog;
	public readonly _BuyBackDialog _buyBackDialog;
	public readonly _DialogTip _dialogTip;
	public readonly _2btn_DialogTip _2btn_dialogTip;
	public readonly _TextTip _textTip;
	public readonly _ShareTip _shareTip;
	public readonly _IAPDialog _iapDialog;

	private _Tip()
	{
		_usePropertyDialog = new _UsePropertyDialog();
		_buyBackDialog = new _BuyBackDialog();
		_dialogTip = new _DialogTip();
		_2btn_dialogTip = new _2btn_DialogTip();
		_textTip = new _TextTip();
		_shareTip = new _ShareTip();
		_iapDialog = new _IAPDialog();
	}
	public static _Tip _Instance
	{
		get
		{
			if (_instance == null)
			{ _instance = new _Tip(); }
			return _instance;
		}
	}
	public void _HideAllTip()
	{
		_dialogTip._HideView();
		_2btn_dialogTip._HideView();
		_shareTip._HideView();
	}
}
