/*
 * Names four spline kinds: linear, cubic, Catmull and Hermite.
 */
namespace Beldero.Utils {
    public enum SplineType {
        Linear,
        Cubic,
        Catmull,
        Hermite
    }
}
