/*
 * Renders a role or score card to a PNG and passes it to a share call. One lazily created instance
 * looks up the canvas, panels, texts and table images once. Each share fills the text, rebuilds
 * the table by mirroring the role's sprite hierarchy as pooled UI images, shows the panel and
 * captures the canvas in a coroutine. The callback hides the panel, saves share.png, shares it and
 * hides the mask.
 */
using Dranovex;
using Dranovex.CalvoRo;
using System;
using UnityEngine;
using UnityEngine.UI;

public class _ShareHandle
{

	//---------------------------Instance
	private static _ShareHandle _instance;

	private _ShareHandle()
	{
		_CreatView();
	}

	public static _ShareHandle _Instance
	{
		get
		{
			// _Init can also be called directly; it replaces any existing instance and repeats the
			// scene lookups.
			if (_instance == null)
				_Init();
			return _instance;
		}
	}

	internal static void _Init()
	{
		_instance = new _ShareHandle();
	}

	//-------------------------Panel
	private Canvas _canvas;
	private Transform _panel_role;
	private Text _txt_name;
	private Image _role_table;
	private Transform _panel_score;
	private Text _txt_score;
	private Image _score_table;

	private void _CreatView()
	{
		// Needs an active object named "_ShareHandle" in the scene, or reading transform here
		// throws.
		Transform handle = GameObject.Find("_ShareHandle").transform;
		_canvas = Handel.GetComponentInChild<Canvas>(handle, "ShareCanvas");
		//角色面板
		_panel_role = _canvas.transform.Find("_panel_role");
		_txt_name = Handel.GetComponentInChild<Text>(_panel_role, "_txt_name");
		_role_table = Handel.GetComponentInChild<Image>(_panel_role, "Panel/Table");
		//分数面板
		_panel_score = _canvas.transform.Find("_panel_score");
		_txt_score = Handel.GetComponentInChild<Text>(_panel_score, "_txt_score");
		// Chinese moves the score text to a different spot than every other language.
		_txt_score.rectTransform.anchoredPosition = CalvoRoHandle.GetLanguage() == LanguageType.CHINESE ? new Vector2(98.8f, -150f) : new Vector2(0.6f, -89);
		_score_table = Handel.GetComponentInChild<Image>(_panel_score, "Panel/Table");
	}

	public void _ShareRole(int index, Action<bool> onFinish)
	{
		_txt_name.text = _Main._Instance._roleCtrl._roles[index].name;
		_Share(index, _role_table, _panel_role.gameObject, onFinish);
	}

	public void _ShareScore(int index, int score, Action<bool> onFinish)
	{
		_txt_score.text = score.ToString();
		_Share(index, _score_table, _panel_score.gameObject, onFinish);
	}

	private void _Share(int index, Image table, GameObject panel, Action<bool> onFinish)
	{
		// The mask stays up until the capture callback has started the share.
		_Mask._Instance._Show();
		_CopyToTable(index, table);
		// The panel is active only while the capture runs.
		panel.SetActive(true);
		_Main.Do(Dranovex.Tools.CanvasToTexture(_canvas, (Texture2D texture) =>
		{
			panel.SetActive(false);
			// Each share overwrites the same file.
			Tools.SaveToDisk(texture.EncodeToPNG(), Application.persistentDataPath, "share.png");
			UnityEngine.Object.Destroy(texture);
			CalvoRoHandle.SharePicture(SocialType.D, Application.persistentDataPath + "/share.png", onFinish);
			_Mask._Instance._Hide();
		}));
	}

	private void _CopyToTable(int index, Image to)
	{
		Transform from = _Main._Instance._roleCtrl._roles[index]._anim.transform;
		// The loop ends only if _CallBack detaches the child from the table.
		while (to.transform.childCount > 0)
			_ObjectPool._CallBack(to.transform.GetChild(0));
		_Copy(from, to);
	}

	private void _Copy(Transform from, Image to)
	{
		// Converts world units to UI units, so a local position of (0.5, -1.2) becomes (50, -120).
		to.rectTransform.anchoredPosition = from.localPosition * 100;
		to.rectTransform.localScale = from.localScale;
		to.rectTransform.localRotation = from.localRotation;

		SpriteRenderer spRender = from.GetComponent<SpriteRenderer>();
		// A node without a sprite still parents the images made for its children.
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
		for (int i = 0; i < from.childCount; i++)
		{
			// Pooled images may come back with an earlier sprite, colour or disabled state; _Copy
			// sets each one's enabled state, and its sprite and colour where the node has a
			// SpriteRenderer.
			Image child = _ObjectPool._Get<Image>("UI/Image");
			// Passing false keeps local values, so _Copy sets them relative to the parent image.
			child.transform.SetParent(to.transform, false);
			_Copy(from.GetChild(i), child);
		}
	}

}
