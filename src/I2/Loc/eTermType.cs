/*
 * Term kinds: plain text or one of several Unity asset types.
 */
namespace I2.Loc
{
    public enum eTermType { Text,
        Font,
        Texture,
        AudioClip,
        GameObject,
        Sprite,
        Material,
        Object
    }
}
