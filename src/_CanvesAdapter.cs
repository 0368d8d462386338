/*
 * Sets this RectTransform's height to 1136 and its width to the screen aspect ratio times its
 * current height.
 */
using UnityEngine;

public class _CanvesAdapter : MonoBehaviour
{
    void Awake()
    {
        float
            width = (float)Screen.width / Screen.height * (transform as RectTransform).sizeDelta.y;
        (transform as RectTransform).sizeDelta = new Vector2(width, 1136);
    }
}
