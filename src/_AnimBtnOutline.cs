/*
 * An _AnimBtn that also requires an _Outline on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/_AnimBtnOutline")]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(_Outline))]
public class _AnimBtnOutline : _AnimBtn
{
}
