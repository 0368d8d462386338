/*
 * Ranking row that toggles a separator line by row position before filling the shared fields.
 */
using Dranovex.CalvoRo;
using Dranovex.ADSDK;
using UnityEngine.UI;
using UnityEngine;

public class _RankingItem : _RankingItemBase
{
    [SerializeField]
    Text _txt_Rank;
    [SerializeField]
    RawImage _rImg_BG;
    [SerializeField]
    GameObject _go_Line;
    [SerializeField]
    Text _txt_TimeCount;
    public override void _Show(object data, int y)
    {
        // The line is shown only for negative y.
        _go_Line.SetActive(y < 0);
        // data must be a RankUserInfo; any other object casts to null and is then dereferenced in
        // the base overload.
        _Show(data as RankUserInfo);
        base._Show(data, y);
    }
}
