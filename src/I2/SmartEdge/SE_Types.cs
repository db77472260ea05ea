/*
 * Enums for colour blending, effect region and a set of shader feature bits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace I2.SmartEdge
{
    public enum eColorBlend { Multiply, BlendRGB, BlendRGBA, Combine }
    public enum eEffectRegion { RectTransform, Element, AllElements }

    /// <summary>
    /// Internal by default, and each of its twelve flags is its own bit from 0x1 to 0x800, so
    /// features can be OR'ed into one value.
    /// </summary>
    enum eSEShaderFlag
    {
        TEXTURES            = 0x1,			
        NORMAL_MAP          = 0x2,
	    ENVIRONMENT_MAP     = 0x4,
        BORDER_UV			= 0x8,
        MSDF                = 0x10,
        MSDFA               = 0x20,
        BEVEL               = 0x40,
        SUPER_SAMPLING      = 0x80,
        MULTI_MODES         = 0x100,
        GLOW			    = 0x200,
        SHADOW				= 0x400,
	    INNER_SHADOW		= 0x800,
    }
}
