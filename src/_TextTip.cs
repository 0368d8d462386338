/*
 * Pops up a sprite tip found under TipUI at construction. _SetText swaps the sprite and restarts
 * the routine through _Main. The routine fades and scales the tip in to 1.08 over 0.3 s and
 * settles it over 0.1 s. It then holds for wait, fades out over 0.4 s and deactivates the tip.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _TextTip
{
	private RectTransform _trf;
	private Image _img_tip;
	Sequence animSequence;

	public _TextTip()
	{
		_CreateView();
	}
	private void _CreateView()
	{
		Transform root = GameObject.Find("TipUI").transform;
		_trf = root.Find("Tip/TextTip") as RectTransform;
		_img_tip = _trf.GetComponent<Image>();
	}
	public void _SetText(Sprite sprite, float wait)
	{
		_img_tip.sprite = sprite;
		_img_tip.SetNativeSize();
		// Stopping the old routine keeps its pending deactivation from hiding the new tip.
		_Main.Stop(_animRoutine);
		_animRoutine = _AnimRoutine(wait);
		_Main.Do(_animRoutine);
	}
	System.Collections.IEnumerator _animRoutine;
	private System.Collections.IEnumerator _AnimRoutine(float wait)
	{
		float fps = 0.05f;
		// Clears tweens from an earlier tip before resetting to transparent and zero scale.
		_img_tip.DOKill(false);
		_img_tip.transform.DOKill(false);
		_img_tip.color = new Color(1, 1, 1, 0);
		_img_tip.transform.localScale = Vector3.zero;

		if (animSequence != null) { animSequence.Kill(); }
		animSequence = DOTween.Sequence();
		animSequence.Insert(0, _img_tip.DOFade(1, fps * 6));
		animSequence.Insert(0, _img_tip.transform.DOScale(1.08f * Vector3.one, fps * 6));
		animSequence.Insert(fps * 6, _img_tip.transform.DOScale(Vector3.one, fps * 2));
		_trf.gameObject.SetActive(true);
		// fps * 8 = 0.4 s covers the intro before the hold time.
		yield return new WaitForSeconds(fps * 8 + wait);
		_img_tip.DOFade(0, fps * 8);
		yield return new WaitForSeconds(fps * 8);
		_trf.gameObject.SetActive(false);
	}
}
