/*
 * Gives a gradient Text the blended logo colours from the colour cycle. It registers with the
 * colour handle, which calls it at once and on each change, and it does nothing when
 * _Main._Instance is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class _RoleGradientText : Gradient
{
	protected override void Awake()
	{
		base.Awake();

		Text
        txt =  GetComponent<Text>();

		if (_Main._Instance == null)
		{
			return;
		}

		_Main._Instance._colorHandle._AddOnAction
		(
		(from, to, amount) =>
			{
				fromColor = Color.Lerp(_Config._Instance._配色方案[from]._Logo左边, _Config._Instance._配色方案[to]._Logo左边, amount);
				toColor = Color.Lerp(_Config._Instance._配色方案[from]._Logo右边, _Config._Instance._配色方案[to]._Logo右边, amount);
				txt.SetAllDirty();
			}
		);
	}
}
