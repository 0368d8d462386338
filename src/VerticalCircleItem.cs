/*
 * Base list slot: placed at a y offset and shown, or hidden by deactivation.
 */
using UnityEngine;

public class VerticalCircleItem : MonoBehaviour
{
	public virtual void _Show(object data, int y){
		(transform as RectTransform).anchoredPosition = new Vector2(0, y);
		gameObject.SetActive(true);
	}
	public virtual void _Hide(){
		gameObject.SetActive(false);
	}
}
