namespace Poly2Tri
{
    // Triangulation mode enum
    public enum TriangulationMode { Unconstrained, Constrained, Polygon };
}
