/*
 * Fills the base dialog with a property's title, icon and remaining count, then hands the buttons
 * to the base _Set. Boost has its own title; other types format their name into a shared title.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 使用某种道具时产生的弹窗
/// </summary>
public class _UsePropertyDialog : _GameDialog
{
	private Text _txt_Num;
	private Image _img_Icon;
	public _UsePropertyDialog()
		: base("Tip/UsePropertyDialog")
	{
	}
	/// <summary>
	/// The base call must run first, since it sets _trf for the child lookups.
	/// </summary>
	protected override void _CreateView(string root, string path)
	{
		base._CreateView(root, path);
		_txt_Num = Handel.GetComponentInChild<Text>(_trf, "Content/Num");
		_img_Icon = Handel.GetComponentInChild<Image>(_trf, "Content/Icon");
	}
	/// <param name="remain">剩余数量</param>
	public void _Set(PropertyType type, int remain, Action onPositive, bool hideOnPositive, Action onNegative, bool hideOnNegative = true)
	{
		if (type == PropertyType.Boost)
		{
			_txt_Title.text = _LanguageHandle._GetUseBoostTitle();
		}
		else
		{
			_txt_Title.text = string.Format(_LanguageHandle._GetPropertyDialogTitle(), _LanguageHandle._GetPropertyName(type));
		}
		// Indexed by the enum's integer value, so 道具图标 must follow PropertyType's order.
		_img_Icon.sprite = _Config._Instance._道具图标[(int)type];
		_img_Icon.SetNativeSize();
		_txt_Num.text = remain.ToString();
		_Set(onPositive, hideOnPositive, onNegative, hideOnNegative);
	}
}
