// Stand-in for UnityEngine's Terrain and TerrainData (engine not available): a flat terrain of a given size.
namespace UnityEngine
{
    /// <summary>Height map data of a terrain: the stand-in's terrain is flat.</summary>
    public class TerrainData : Object
    {
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);

        /// <summary>Surface normal at normalised coordinates (0..1): up, as the terrain is flat.</summary>
        public Vector3 GetInterpolatedNormal(float x, float y)
        {
            return Vector3.up;
        }
    }

    /// <summary>A terrain and its data.</summary>
    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; } = new TerrainData();
    }
}
