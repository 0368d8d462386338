/*
 * On start, sets the sibling Text to the localized string for key.
 */
using UnityEngine;
using UnityEngine.UI;
[AddComponentMenu("TextLanguage")]
public class TextLanguage : MonoBehaviour
{
	[SerializeField]
	private string key;
	private void Start()
	{
		gameObject.GetComponent<Text>().text = _LanguageHandle._GetTxt(key);
	}
}
