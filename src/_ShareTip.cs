/*
 * Shows a share popup under TipUI with either a role panel or a score panel. Each panel holds a
 * table Image into which a role model's sprite hierarchy is copied as pooled UI Images. _ShareRole
 * and _ShareScore show the panel, rebuild the copy and store the action the Share button runs.
 * That action moves the panel onto the share canvas, renders the canvas to a texture and saves it
 * as share.png under persistentDataPath. It then hands the file to the share call, hides the popup
 * and returns the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Dranovex;
using Dranovex.CalvoRo;

public sealed class _ShareTip
{
    RectTransform _trf;
    Canvas _shareCanvas;

    Button _btn_Share;

    Transform _panel_role;
    Image _role_table;

    Transform _panel_score;
    Text _txt_score;
    Image _score_table;

    Action _shareAction;
    public _ShareTip()
    {
        _CreatView();
        _CreatCtrl();
    }

    void _CreatView()
    {
        _shareCanvas = GameObject.Find("ShareCanvas").GetComponent<Canvas>();

        _trf = GameObject.Find("TipUI").transform.Find("Tip/ShareTip") as RectTransform;
        _btn_Share = Handel.GetComponentInChild<Button>(_trf, "_btn_Share");

        _panel_role = _trf.Find("_panel_role");
        _role_table = Handel.GetComponentInChild<Image>(_panel_role, "Panel/Table");

        _panel_score = _trf.Find("_panel_score");
        _txt_score = Handel.GetComponentInChild<Text>(_panel_score, "_txt_score");
        _score_table = Handel.GetComponentInChild<Image>(_panel_score, "Panel/Table");
    }

    void _ShowView(GameObject panel)
    {
        _AudioHandle._Instance._ShowDialog();
        _Mask._Instance._Show();

        _trf.gameObject.SetActive(true);
        panel.SetActive(true);

        panel.transform.localScale = Vector3.zero;
        // The panel scales up linearly over 0.4 s, and the mask shown above is hidden only when
        // that scale finishes.
        panel.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.Linear).OnComplete(() =>
        {
            _Mask._Instance._Hide();
        });
    }
    public void _HideView()
    {
        _trf.gameObject.SetActive(false);
        _panel_role.gameObject.SetActive(false);
        // The loop ends only if _ObjectPool._CallBack detaches each child from the table; this
        // empties both tables for the next share.
        while (_role_table.transform.childCount > 0)
            _ObjectPool._CallBack(_role_table.transform.GetChild(0));

        _panel_score.gameObject.SetActive(false);
        while (_score_table.transform.childCount > 0)
            _ObjectPool._CallBack(_score_table.transform.GetChild(0));
    }
    void _CreatCtrl()
    {
        _btn_Share.onClick.AddListener(() =>
        {
            Tools.DoAction(_shareAction);
        });
    }

    public void _ShareRole(int index)
    {
        _Share(index, _role_table, _panel_role.gameObject);
    }
    public void _ShareScore(int index, int score)
    {
        _txt_score.text = score.ToString();
        _Share(index, _score_table, _panel_score.gameObject);
    }

    void _Share(int index, Image table, GameObject panel)
    {
        _ShowView(panel);

        _CopyToTable(index, table);

        // Each share replaces the stored action, so the Share button always uses the panel and
        // table of the latest call.
        _shareAction = () =>
        {
            Debug.Log("分享图片");
            _Mask._Instance._Show();

            //生成时是在原始大小下生成的，再放小
            panel.transform.SetParent(_shareCanvas.transform, false);
            panel.transform.localScale = Vector3.one;
            (panel.transform as RectTransform).anchoredPosition3D = Vector3.zero;
            panel.SetActive(true);

            // The render routine runs on _Main. The popup is hidden and the panel moved back under
            // _trf at y 26.1 only inside its callback, after the texture exists.
            _Main.Do(Dranovex.Tools.CanvasToTexture(_shareCanvas, (Texture2D texture) =>
            {
                Debug.Log("图片生成");

                _HideView();

                panel.transform.SetParent(_trf, false);
                panel.transform.localScale = Vector3.one;
                (panel.transform as RectTransform).anchoredPosition3D = new Vector3(0, 26.1f, 0);

                Tools.SaveToDisk(texture.EncodeToPNG(), Application.persistentDataPath, "share.png");
                // The texture is destroyed once its PNG bytes are saved; only the file path is
                // passed on.
                UnityEngine.Object.Destroy(texture);

                CalvoRoHandle.SharePicture(SocialType.D, Application.persistentDataPath + "/share.png", null);
                _Mask._Instance._Hide();
            }));
        };
    }

    void _CopyToTable(int index, Image to)
    {
        Transform from = _Main._Instance._roleCtrl._roles[index]._anim.transform;
        // Clearing first keeps repeated shares from stacking copies in the same table.
        while (to.transform.childCount > 0)
            _ObjectPool._CallBack(to.transform.GetChild(0));
        _Copy(from, to);
    }
    void _Copy(Transform from, Image to)
    {
        // Local position is scaled by 100 into the anchored position and z is dropped, so (0.5,
        // -1.2, 0) becomes (50, -120).
        to.rectTransform.anchoredPosition = from.localPosition * 100;
        to.rectTransform.localScale = from.localScale;
        to.rectTransform.localRotation = from.localRotation;

        var spRender = from.GetComponent<SpriteRenderer>();
        // A node without a SpriteRenderer becomes a disabled Image, but its children are still
        // copied.
        if (spRender == null)
        {
            to.enabled = false;
        }
        else
        {
            to.enabled = true;
            to.sprite = spRender.sprite;
            to.color = spRender.color;
            to.SetNativeSize();
        }

        // Recurses depth-first with one pooled Image per child, so the copy mirrors the model's
        // hierarchy.
        for (int i = 0; i < from.childCount; i++)
        {
            var child = _ObjectPool._Get<Image>("UI/Image");
            child.transform.SetParent(to.transform, false);
            _Copy(from.GetChild(i), child);
        }
    }
}
