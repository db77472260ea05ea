/*
 * Holds one renderer's material together with the shader and color it had, so a fade can switch
 * the material to the shared alpha shader and later restore both. ShadersKeeper looks shaders up
 * by name and caches them in static fields.
 */
using UnityEngine;

public struct ObjectMaterialData
{
    //здесь храним материалы и данные для нескольких материалов группы объектов
    public Material savedMaterial;
    public Shader savedShader;
    public Color savedColor;

    //загружаем их по одному из родительского объекта Renderer
    public ObjectMaterialData(Renderer objRenderer)
    {
        savedMaterial = objRenderer.material;

		// With no material, only a warning is logged and placeholder values are stored; no shader
		// is changed.
		if (savedMaterial == null) {
			Debug.LogWarning("No material on " + objRenderer.name + " renderer!");
			savedShader = null;
			savedColor = Color.white;
			return;
		}

        savedShader = savedMaterial.shader;
        // The shader swap happens at construction, so a gathered material renders with the alpha
        // shader until Reset puts the saved one back.
        savedMaterial.shader = ShadersKeeper.AlphaShader;
        savedColor = savedMaterial.color;
    }

    public void Reset()//обратно материалы в некоторые исходные значения
    {
        savedMaterial.color = savedColor;
        savedMaterial.shader = savedShader;
    }

    public void SaveColor()
    {
        savedColor = savedMaterial.color;
    }
}

public static class ShadersKeeper
{
    //находим шейдеры для прозрачности (Unlit/Transparent - default; Unlit/AndroidTransparentCaltavel - alpha)
    private static Shader _alphaShader;
    public static Shader AlphaShader
    {
        get
        {
            if (_alphaShader == null)
                _alphaShader = Shader.Find("Unlit/AndroidTransparentCaltavel");
            return _alphaShader;
        }
    }
    private static Shader _defaultShader;
    public static Shader DefaultShader
    {
        get
        {
            if (_defaultShader == null)
                _defaultShader = Shader.Find("Unlit/Transparent");
            return _defaultShader;
        }
    }

	private static Shader _hsvShader;
	public static Shader HSVShader
	{
		get {
			if (_hsvShader == null)
				_hsvShader = Shader.Find("Custom/ModifyHSV");
			return _hsvShader;
		}
	}
}
