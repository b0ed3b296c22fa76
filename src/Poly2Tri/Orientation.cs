/*
 * Orientation of a point triple as clockwise, counterclockwise or collinear, numbered 0 to 2.
 */
namespace Poly2Tri
{
    public enum Orientation { CW, CCW, Collinear };
}
