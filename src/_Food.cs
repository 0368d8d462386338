/*
 * Plays an animation on a child Animator and turns off its own 2D collider on the first trigger
 * contact, so it reacts once until re-enabling turns the collider back on.
 */
using UnityEngine;

public class _Food : MonoBehaviour {
    Animator _anim;
    Collider2D _collider;
    void Awake() {
        _anim = GetComponentInChildren<Animator>();
        _collider = GetComponent<Collider2D>();
    }
    void OnEnable() {
        _collider.enabled = true;
    }
    void OnTriggerEnter2D(Collider2D other) {
        _anim.Play("被吃掉");
        _collider.enabled = false;
    }
}
