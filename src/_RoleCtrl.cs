/*
 * Tracks the role models that are children of the _Roles object and their unlock state, which is
 * saved in PlayerPrefs as one character per child. _Show borrows a role by reparenting it under a
 * caller's transform, and _Hide resets its animator and puts it back. _UnlockRole and
 * _GetARoleIndex change and read the unlock flags.
 */
using System;
using UnityEngine;

public class _RoleCtrl
{
    Transform root;
    public _GameRole[] _roles;
    string _unlockMessage;
    public _RoleCtrl()
    {
        _CreateModel();
    }
    void _CreateModel()
    {
        root = GameObject.Find("_Roles").transform;
        _roles = new _GameRole[root.childCount];

        // A missing key yields an empty string, which is padded to all '0'. A stored "10" with
        // four children becomes "1000", leaving only role 0 unlocked; longer strings are kept
        // unchanged.
        _unlockMessage = PlayerPrefs.GetString("prefRoleUnlock");
        if (_unlockMessage.Length < root.childCount)
        {
            _unlockMessage = _unlockMessage.PadRight(root.childCount, '0');
            PlayerPrefs.SetString("prefRoleUnlock", _unlockMessage);
        }

        for (int i = 0; i < root.childCount; i++)
        {
            _roles[i] = new _GameRole();
            _roles[i]._anim = root.GetChild(i).GetComponent<Animator>();
            _roles[i]._anim.gameObject.SetActive(false);
            // Any character other than '0' counts as unlocked.
            _roles[i].isUnlocked = (_unlockMessage[i] != '0');
            _roles[i].index = i;
        }
    }
    public void _Show(Transform parent, int index)
    {
        // worldPositionStays is false and the local transform is reset, so the model sits exactly
        // at the parent's origin.
        _roles[index]._anim.transform.SetParent(parent, false);

        _roles[index]._anim.transform.localPosition = Vector3.zero;
        _roles[index]._anim.transform.localEulerAngles = Vector3.zero;
        _roles[index]._anim.transform.localScale = Vector3.one;

        _roles[index]._anim.gameObject.SetActive(true);
    }
    public void _Hide(int index)
    {
        // Unlike the _GameRole overload, this one does not reset local position, rotation or scale
        // after reparenting.
        _roles[index]._Hide();
        _roles[index]._anim.transform.SetParent(root, false);
    }
    public void _Hide(_GameRole role)
    {
        role._Hide();
        role._anim.transform.SetParent(root, false);
        role._anim.transform.localPosition = Vector3.zero;
        role._anim.transform.localEulerAngles = Vector3.zero;
        role._anim.transform.localScale = Vector3.one;
    }
    public void _UnlockRole(int index)
    {
        _roles[index].isUnlocked = true;
        // Replaces the single character at index with '1' and saves the whole string.
        _unlockMessage = _unlockMessage.Remove(index, 1).Insert(index, "1");
        PlayerPrefs.SetString("prefRoleUnlock", _unlockMessage);
    }
    public int _GetARoleIndex(bool needLocked = false)
    {
        if (needLocked)
        {
            // Picks uniformly among locked roles: count them, draw k below the count, then return
            // the k-th locked index. With locked roles 1 and 3, k = 1 returns 3. The flags are
            // read from the _Main instance's controller rather than this one.
            int num = 0;
            for (int i = 0; i < _Main._Instance._roleCtrl._roles.Length; i++)
                if (_Main._Instance._roleCtrl._roles[i].isUnlocked == false)
                    num++;
            if (num == 0)//全都解锁了
                return 0;

            num = new System.Random().Next(0, num);
            for (int i = 0; i < _Main._Instance._roleCtrl._roles.Length; i++)
            {
                if (_Main._Instance._roleCtrl._roles[i].isUnlocked == false)
                {
                    if (num == 0)
                        return i;
                    num--;
                }
            }
            return 0;
        }
        // Without needLocked, any index in range may be returned, locked or not.
        return new System.Random().Next(0, _roles.Length);
    }
    public bool _UnlockedAll()
    {
        for (int i = 0; i < _roles.Length; i++)
        {
            if (_roles[i].isUnlocked == false)
                return false;
        }
        return true;
    }
}

public class _GameRole
{
    public int index;
    public Animator _anim;
    public bool isUnlocked;

    public string name
    {
        get
        {
            // The lookup is 1-based, so role index 0 asks for text 1.
            return _LanguageHandle._GetRoleNameText(index + 1);
        }
    }

    public void _Hide()
    {
        // Update(0) applies the Init state at once, so the model is reset before it is deactivated
        // and reappears from that state.
        _anim.Play("Init");
        _anim.Update(0);
        _anim.gameObject.SetActive(false);
    }
}
