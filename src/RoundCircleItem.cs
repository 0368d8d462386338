/*
 * Hosts one role in a carousel slot. _Show places the slot and moves the role's animator under
 * table with a reset transform. _Select and _UnSelect switch between the animated role and the
 * lock overlay. _Hide hands the role back to the role controller.
 */
using UnityEngine;

public class RoundCircleItem : MonoBehaviour
{
	[SerializeField]
	protected GameObject _lock;
	[SerializeField]
	public Transform table;
	protected _GameRole _data;

	private RectTransform _rtf { get { return transform as RectTransform; } }

	public void _FixAngle()
	{
		// Cancels the parent's rotation so the item stays upright while the carousel turns.
		transform.localEulerAngles = -transform.parent.localEulerAngles;
	}
	public void _SetParent(Transform parent)
	{
		transform.SetParent(parent, false);
	}
	public virtual void _Show(Vector2 pos, object data)
	{
		_rtf.anchoredPosition = pos;
		gameObject.SetActive(true);
		_data = data as _GameRole;
		_data._anim.transform.SetParent(table, false);
		_data._anim.transform.localPosition = Vector3.zero;
		_data._anim.transform.localEulerAngles = Vector3.zero;
		_data._anim.transform.localScale = Vector3.one;
		_UnSelect();
	}

	/// <summary>
	/// Shows the animation even for locked roles, hiding the lock, and returns either the name or
	/// the lock text.
	/// </summary>
	public string _Select()
	{
		_lock.SetActive(false);
		_data._anim.gameObject.SetActive(true);
		_data._anim.Play("吃东西");
		if (_data.isUnlocked)
		{
			return _data.name;
		}
		else
		{
			return _LanguageHandle._GetLockText();
		}
	}
	public void _UnSelect()
	{
		_data._anim.Play("Init");
		_data._anim.gameObject.SetActive(_data.isUnlocked);
		_lock.SetActive(!_data.isUnlocked);
	}

	public void _Hide()
	{
		transform.localScale = Vector3.one;
		gameObject.SetActive(false);
		if (_data != null)
		{
			_Main._Instance._roleCtrl._Hide(_data);
		}
	}
}
