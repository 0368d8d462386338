/*
 * Drives two light objects together: _SetAmount blends each light's vertical scale and CanvasGroup
 * alpha between fixed end values, and _Show and _Hide switch both objects on or off at once.
 */
using DG.Tweening;
using UnityEngine;

public class RoleLight : MonoBehaviour
{
    [SerializeField]
    private Transform _light1Tf;
    [SerializeField]
    private CanvasGroup _light1Alpha;
    [SerializeField]
    private Transform _light2Tf;
    [SerializeField]
    private CanvasGroup _light2Alpha;

    public void _SetAmount(float amount)
    {
        // Mathf.Lerp clamps amount to 0..1. At 0.5 light 1 gets y scale 0.975 and alpha about
        // 0.625. The two-argument Vector3 leaves z at 0.
        _light1Tf.localScale = new Vector3(1, Mathf.Lerp(1f, 0.95f, amount));
        _light1Alpha.alpha = Mathf.Lerp(0.7505845f, 0.5f, amount);
        _light2Tf.localScale = new Vector3(1, Mathf.Lerp(0.85f, 0.9f, amount));
        _light2Alpha.alpha = Mathf.Lerp(0.8843138f, 0.5f, amount);
    }

    public void _Show()
    {
        _light1Tf.gameObject.SetActive(true);
        _light2Tf.gameObject.SetActive(true);
    }
    public void _Hide()
    {
        _light1Tf.gameObject.SetActive(false);
        _light2Tf.gameObject.SetActive(false);
    }
}
