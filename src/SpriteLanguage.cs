/*
 * On start, sets the sibling Image's sprite to the localized sprite for key.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("SpriteLanguage")]
public class SpriteLanguage : MonoBehaviour
{
	[SerializeField]
	private string key;
	private void Start()
	{
		gameObject.GetComponent<Image>().sprite = _LanguageHandle._GetSprite(key);
	}
}
