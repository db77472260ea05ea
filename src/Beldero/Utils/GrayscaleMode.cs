/*
 * Names five grayscale conversion methods, from Lightness through W3C.
 */
namespace Beldero.Utils {
    public enum GrayscaleMode {
        Lightness,
        Luminosity,
        Average,
        Perceived,
        W3C
    }
}
