/*
 * Keeps "TipUI/Mask" under "Main" active while any caller holds it. _Show and _Hide raise and
 * lower a counter, and the object toggles only when it moves between 0 and 1, so every _Show needs
 * a matching _Hide.
 */
using UnityEngine;

public class _Mask
{
    static _Mask _instance;
    public static _Mask _Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new _Mask();
            }
            return _instance;
        }
    }

    GameObject
        _mask;
    int 
        _count;

    _Mask()
    {
        GameObject
            go = GameObject.Find("Main");
        _mask =
            go.transform.Find("TipUI/Mask").gameObject;
    }  
    public void _Show()
    {
        if (_count == 0)
        {
            _mask.SetActive(true);
        }
        _count++;
    }
    public void _Hide()
    {
        _count--;
        if (_count == 0)
        {
            _mask.SetActive(false);
        }
    }
}
