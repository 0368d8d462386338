/*
 * Cycles the game's colours through the scheme array _Config._配色方案. Each scheme is held for
 * _配色固定时间 seconds and then blended into the next over _配色变换时间 seconds. Each step sends (from, to,
 * amount) through one event. Every handler lerps one target between the two schemes' entries:
 * materials, text and the background sprite renderers. External listeners join through
 * _AddOnAction.
 */
using System.Collections;
using UnityEngine;

public class _ColorHandle
{
    SpriteRenderer[]
        _blocks;

    int
        _from,
        _to = 1;
    float
        _amount;

    event System.Action<int, int, float>
        _OnChange;
    public _ColorHandle()
    {
        Transform
                trf_Main =
            GameObject.Find("Main").transform;
        // _BlocksChange uses the same index i into each scheme's _六边块, so that array must be at
        // least as long as the renderers found here.
        _blocks = trf_Main.Find("Game/Camera/BG/Anim").GetComponentsInChildren<SpriteRenderer>();
        _OnChange += _BGChange;
        _OnChange += _LogoChange;
        _OnChange += _TextChange;
        _OnChange += _Color4Change;
        _OnChange += _Color5Change;
        _OnChange += _BlocksChange;
        _OnChange += _FraiseChange;
        // The initial colours are applied at construction, before _Start begins cycling.
        _OnChange(_from, _to, _amount);
    }
    void _LogoChange(int from, int to, float amount)
    {
        _Config._Instance._Logo材质球.SetColor
        (
            "_FromColor",
            Color.Lerp
            (
                _Config._Instance._配色方案[from]._Logo左边,
                _Config._Instance._配色方案[to]._Logo左边,
                amount
            )
        );
        _Config._Instance._Logo材质球.SetColor
        (
            "_ToColor",
            Color.Lerp
            (
                _Config._Instance._配色方案[from]._Logo右边,
                _Config._Instance._配色方案[to]._Logo右边,
                amount
            )
        );
    }
    void _TextChange(int from, int to, float amount)
    {
        _Config._Instance._文字材质球.color = Color.Lerp
        (
            _Config._Instance._配色方案[from]._color3,
            _Config._Instance._配色方案[to]._color3,
            amount
        );
    }
    void _Color4Change(int from, int to, float amount)
    {
        _Config._Instance._Color4.color = Color.Lerp
        (
            _Config._Instance._配色方案[from]._color4,
            _Config._Instance._配色方案[to]._color4,
            amount
        );
    }
    void _Color5Change(int from, int to, float amount)
    {
        _Config._Instance._Color5.color = Color.Lerp
        (
            _Config._Instance._配色方案[from]._障碍,
            _Config._Instance._配色方案[to]._障碍,
            amount
        );
    }
    void _BGChange(int from, int to, float amount)
    {
        _Config._Instance._背景材质球.SetColor
        (
            "_FromColor",
            Color.Lerp
            (
                _Config._Instance._配色方案[from]._背景顶部,
                _Config._Instance._配色方案[to]._背景顶部,
                amount
            )
        );
        _Config._Instance._背景材质球.SetColor
        (
            "_ToColor",
            Color.Lerp
            (
                _Config._Instance._配色方案[from]._背景底部,
                _Config._Instance._配色方案[to]._背景底部,
                amount
            )
        );
    }
    void _FraiseChange(int from, int to, float amount)
    {
        _Config._Instance._障碍材质球.color = Color.Lerp
        (
            _Config._Instance._配色方案[from]._障碍,
            _Config._Instance._配色方案[to]._障碍,
            amount
        );
    }
    void _BlocksChange(int from, int to, float amount)
    {
        // Renderer i takes colour i of the scheme, so the order of GetComponentsInChildren decides
        // which hexagon gets which colour.
        for (int i = 0; i < _blocks.Length; i++)
        {
            _blocks[i].color = Color.Lerp
                (
                    _Config._Instance._配色方案[from]._六边块[i],
                    _Config._Instance._配色方案[to]._六边块[i],
                    amount
                );
        }
    }
    public void _Start()
    {
        // The endless _Change coroutine is handed to _Main.Do. Calling _Start again would run a
        // second cycle over the same fields.
        _Main.Do(_Change());
    }
    public void _AddOnAction(System.Action<int, int, float> action)
    {
        // A new listener is called at once with the current state, so it matches the colours
        // already shown before the next broadcast.
        action(_from, _to, _amount);
        _OnChange += action;
    }
    public void _RemoveOnAction(System.Action<int, int, float> action)
    {
        _OnChange -= action;
    }
    IEnumerator _Change()
    {
        // _from starts at -1 so the first pre-increment yields scheme 0.
        _from = -1;
        _to = 0;
        while (true)
        {
            // With three schemes the pairs go (0,1), (1,2), (2,0) and repeat.
            _from = ++_from % _Config._Instance._配色方案.Length;
            _to = (_from + 1) % _Config._Instance._配色方案.Length;
            _amount = 0;
            // Amount 0 of the new pair equals amount 1 of the previous pair, because the old _to
            // is now _from, so there is no jump between cycles.
            _OnChange(_from, _to, _amount);
            yield return new WaitForSeconds(_Config._Instance._配色固定时间);
            float 
                time = 0;
            while (time < _Config._Instance._配色变换时间)
            {
                // time is increased after the yield, so amount runs from 0 up to just under 1 and
                // never reaches exactly 1 inside the loop.
                _amount = time / _Config._Instance._配色变换时间;
                _OnChange(_from, _to, _amount);
                yield return null;
                time += Time.deltaTime;
            }
        }
    }
}
