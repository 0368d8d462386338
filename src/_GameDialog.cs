/*
 * Two-button dialog under the TipUI root at a caller-given path, adding a title text lookup.
 */
using UnityEngine.UI;

public class _GameDialog : _2ButtonDialog
{
    protected Text _txt_Title;

    public _GameDialog(string path) : base("TipUI", path) { }

    protected override void _CreateView(string root, string path)
    {
        base._CreateView(root, path);

        _txt_Title = Handel.GetComponentInChild<Text>(_trf, "Content/Title");
    }
}
