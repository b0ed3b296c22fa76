namespace Poly2Tri
{
    // Enum for triangulation algorithms, new algorithms should be added and enum
    // added should be added here first
    public enum TriangulationAlgorithm { DTSweep }; // DEFAULT = DTSweep
}
