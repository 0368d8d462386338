/*
 * Forwards each 2D trigger contact to _OnCollide subscribers, on the first frame and on every
 * frame it continues. Callers can switch the collider on or off, and it is looked up lazily.
 */
using UnityEngine;

public class _PlayerTrigger:MonoBehaviour
{
    public event System.Action<GameObject> _OnCollide;
    Collider2D _collider;
    public void _SetTrigger(bool value)
    {
        if (_collider == null)
        {
            _collider = GetComponent<Collider2D>();
        }
        _collider.enabled = value;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (_OnCollide != null)
        {
            _OnCollide(other.gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (_OnCollide != null)
        {
            _OnCollide(other.gameObject);
        }
    }
}
