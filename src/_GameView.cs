/*
 * Finds the game screen under the UI root and keeps its level animators, level number image, score
 * texts and pause button. On hide both level animators go back to Init, where Play followed by
 * Update(0) applies that pose at once instead of on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class _GameView : _View {
    public _GameView() {
        Transform root = GameObject.Find("UI").transform;
        _trf = root.Find("Game") as RectTransform;

        // This animator is searched from a separate object named Game, not from _trf.
        _levelBGAnim = Handel.GetComponentInChild<Animator>(GameObject.Find("Game").transform, "BG/背景升降级");
        _OnHide += () => {
            _levelBGAnim.Play("Init");
            _levelBGAnim.Update(0);
        };

        _levelNumAnim = Handel.GetComponentInChild<Animator>(_trf, "升降级");
        _OnHide += () => {
            _levelNumAnim.Play("Init");
            _levelNumAnim.Update(0);
        };

        _levelNumNum = Handel.GetComponentInChild<Image>(_trf, "升降级/数字/Num");

        _txt_Score = Handel.GetComponentInChild<Text>(_trf, "UI1/_txt_Score");
        _OnShow += () => {
            _txt_Score.transform.localScale = Vector3.one;
        };
        _txt_ScoreBG = Handel.GetComponentInChild<Text>(_trf, "UI1/冲刺道具/分数");
        _btn_Pause = Handel.GetComponentInChild<Button>(_trf, "UI1/_btn_Pause");
    }
    Animator _levelBGAnim;
    Animator _levelNumAnim;
    Image _levelNumNum;

    public Text _txt_Score;
    public Text _txt_ScoreBG;
    public Button _btn_Pause;

    public void _ScoreChange(int score) {
        _txt_Score.text = score.ToString();
    }
    public void _OnLevelChangeUp(int level) {
        _AudioHandle._Instance._LevelUp();
        _levelBGAnim.Play("升级");
        _levelNumAnim.Play("升级");

        // level indexes the sprite table directly, so it must lie within the table's bounds.
        _levelNumNum.sprite = _Config._Instance._数字贴图[level];
    }
    public void _OnLevelChangeDown(int level) {
        _AudioHandle._Instance._LevelDown();
        _levelBGAnim.Play("降级");
        _levelNumAnim.Play("降级");

        _levelNumNum.sprite = _Config._Instance._数字贴图[level];
    }
}
