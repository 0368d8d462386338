using UnityEngine;

public class _Food : MonoBehaviour {
    Animator _anim;
    Collider2D co;
    void Awake() {
        _anim = GetComponentInChildren<Animator>();
        co = GetComponent<Collider2D>();
    }
    /// <summary>
    /// Turns the collider back on, because an eaten item is left with it off and may be enabled
    /// again later.
    /// </summary>
    void OnEnable() {
        co.enabled = true;
    }
    void OnTriggerEnter2D(Collider2D other) {
        _anim.Play("被吃掉");
        // Turning the collider off stops the food from being eaten twice while its animation
        // plays.
        co.enabled = false;
    }
}
