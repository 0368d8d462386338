/*
 * Plays short sound effects and two background music tracks, and keeps an on/off sound setting
 * saved in PlayerPrefs. _Init finds the scene object named "_AudioHandle" and builds the clip
 * dictionary and sound-state model. It then wires the state to the music volumes and finally loads
 * the saved state. Effects are looked up by clip name and skipped while sound is Off. The music
 * methods take a flag that picks the normal track or the game track.
 */
using System.Collections.Generic;
using UnityEngine;
using Dranovex.CalvoRo;
public class _AudioHandle : MonoBehaviour
{
    static _AudioHandle _instance;
    public static _AudioHandle _Instance
    {
        get
        {
            if (_instance == null)
            {
                // The instance is built lazily on first access, so the "_AudioHandle" object must
                // already be in the scene by then.
                _Init();
            }
            return _instance;
        }
    }
    public static void _Init()
    {
        _instance = GameObject.Find("_AudioHandle").GetComponent<_AudioHandle>();
        // The order matters: _CreateView subscribes to _soundState, which _CreateModel creates,
        // and _InitModel runs last so both handlers are attached before the saved value is
        // assigned.
        _instance._CreateModel();
        _instance._CreateView();
        _instance._InitModel();
    }
    public _ViewModel<SoundState>
            _soundState;
    Dictionary<string, AudioClip>
        _dict;
    [SerializeField]
    AudioClip[]
        _clips;
    AudioListener
        _listener;
    [SerializeField]
    AudioSource
        _audiosrc_NormalBGM,
        _audiosrc_GameBGM;
    void _CreateModel()
    {
        _soundState = new _ViewModel<SoundState>();
        _soundState._OnChange += (state) =>
        {
            // Every state change is written back to PlayerPrefs as its integer value.
            PlayerPrefs.SetInt(_Config._prefSoundState, (int)state);
        };

        _dict = new Dictionary<string, AudioClip>();
        for (int i = 0; i < _clips.Length; i++)
        {
            // Keys are clip names, so two clips with the same name make Dictionary.Add throw an
            // ArgumentException.
            _dict.Add(_clips[i].name, _clips[i]);
            _clips[i] = null;
        }
        // After copying, the dictionary is the only holder of the clips and the serialized array
        // is released.
        _clips = null;
    }
    void _InitModel()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so on first launch the state is whatever
        // SoundState value 0 is.
        _soundState._Value = (SoundState)PlayerPrefs.GetInt(_Config._prefSoundState);
    }
    void _CreateView()
    {
        _listener = GameObject.Find("_AudioHandle").GetComponent<AudioListener>();
        _soundState._OnChange += _SetSwitch;
    }
    void _SetSwitch(SoundState state)
    {
        int
            isOn = state == SoundState.On ? 1 : 0;
        _audiosrc_GameBGM.volume = isOn;
        _audiosrc_NormalBGM.volume = isOn;
    }
    public void _SwitchSound()
    {
        // This toggles between the first two enum values: 0 becomes 1, and 1 becomes (1+1)%2 = 0.
        _soundState._Value = (SoundState)(((int)_soundState._Value + 1) % 2);
    }
    public void _Click()
    {
        _Play("点击");
    }
    public void _LevelUp()
    {
        _Play("升级");
    }
    public void _LevelDown()
    {
        _Play("降级");
    }
    public void _ShowDialog()
    {
        _Play("弹窗");
    }
    public void _Eat()
    {
        _Play("吃");
    }
    public void _Die()
    {
        _Play("死亡");
    }
    public void _BreakRecord()
    {
        _Play("破纪录");
    }
    public void _OpenBox()
    {
        _Play("开箱");
    }
    public void _UnlockRole()
    {
        _Play("解锁人物");
    }
    public void _MoveRole()
    {
        _Play("转");
    }
    void _Play(string key)
    {
        if (_soundState._Value == SoundState.Off)
        {
            return;
        }

        AudioSource
            _audiosrc = _ObjectPool._Get<AudioSource>("AudioSource");

        _audiosrc.transform.SetParent(_listener.transform);
        // The key must match a clip name from _clips, or the dictionary lookup throws
        // KeyNotFoundException.
        _audiosrc.clip = _dict[key];
        _audiosrc.Play();
        // The pool callback is given the clip's length in seconds.
        _ObjectPool._CallBack(_audiosrc.gameObject, _audiosrc.clip.length);
    }
    public void _PlayBGM(bool isNormal = true)
    {
        if (isNormal)
        {
            _audiosrc_NormalBGM.Play();
        }
        else
        {
            _audiosrc_GameBGM.Play();
        }
    }
    public void _StopBGM(bool isNormal = true)
    {
        if (isNormal)
        {
            _audiosrc_NormalBGM.Stop();
        }
        else
        {
            _audiosrc_GameBGM.Stop();
        }
    }
    public void _PauseBGM(bool isNormal)
    {
        if (isNormal)
        {
            _audiosrc_NormalBGM.Pause();
        }
        else
        {
            _audiosrc_GameBGM.Pause();
        }
    }
    public void _UnPauseBGM(bool isNormal)
    {
        if (isNormal)
        {
            // UnPause is called only when the source is not already playing.
            if (!_audiosrc_NormalBGM.isPlaying)
            {
                _audiosrc_NormalBGM.UnPause();
            }
        }
        else
        {
            if (!_audiosrc_GameBGM.isPlaying)
            {
                _audiosrc_GameBGM.UnPause();
            }
        }
    }
}
