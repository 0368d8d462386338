/*
 * Gives the object's Graphic a material of its own from the "ImageEffect/_Outline" shader. Each
 * frame it sets the alpha and converts the outline width from pixels into fractions of the texture
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class _Outline : MonoBehaviour
{
    private Material _material;
    private Graphic _graphic;

    [SerializeField]
    private float width = 7;
    [Range(0f, 1f)]
    [SerializeField]
    private float alpha = 0.4f;


    private void Awake()
    {
        _material = new Material(Shader.Find("ImageEffect/_Outline"));
        _graphic = GetComponent<Graphic>();
        _graphic.material = _material;
    }

    private void Update()
    {
        _material.SetFloat("_alpha", alpha);
        // Seven pixels on a texture 140 pixels wide gives 0.05.
        _material.SetFloat("_sideX", width / _graphic.mainTexture.width);
        _material.SetFloat("_sideY", width / _graphic.mainTexture.height);
    }

    private void OnDestroy()
    {
        // Each component creates its own material in Awake, so it destroys it here.
        Destroy(_material);
    }

}
