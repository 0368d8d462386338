/*
 * Base list item that fills name and score from a RankUserInfo, keeps it while enabled and wires
 * the challenge button once in Awake.
 */
using Dranovex.CalvoRo;
using UnityEngine;
using UnityEngine.UI;

public class _RankingItemBase : VerticalCircleItem
{
    [SerializeField]
    protected RawImage _rImg_Icon;
    [SerializeField]
    protected Text _txt_Name;
    [SerializeField]
    protected Text _txt_Score;
    [SerializeField]
    protected Button _btn_Challenge;
    protected RankUserInfo _info;

    /// <summary>
    /// The challenge button can be disabled only for ranks below 3; other rows always enable it.
    /// </summary>
    public virtual void _Show(RankUserInfo info) 
    {
        _info = info;
        if (info.rank < 3)
        {
            // Among those ranks, a uid equal to int.MaxValue disables the button.
            _btn_Challenge.enabled = !(_info.uid == int.MaxValue);
        }
        else
        {
            _btn_Challenge.enabled = true;
        }
        _txt_Name.text = _info.name;
        _txt_Score.text = _info.score.ToString();
    }

    protected virtual void OnDisable()
    {
        // Clearing the info on disable makes a click on a recycled, not yet refilled row return
        // early.
        _info = null;
    }
    void Awake()
    {
        _btn_Challenge.onClick.AddListener(_OnClick);
    }

    void _OnClick()
    {
        if (_info == null)
        {
            return;
        }
    }
}
