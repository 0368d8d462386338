/*
 * Holds a value and raises _OnChange on every assignment, even when the new value equals the old
 * one.
 */
using System;

public class _ViewModel<T>
{
    public event System.Action<T> _OnChange;
    
    private T _value;
    public T _Value
    {
        get { return _value; }
        set
        {
            _value = value;
            if (_OnChange != null) _OnChange(value);
        }
    }

    public override string ToString()
    {
        return _value.ToString();
    }
}
