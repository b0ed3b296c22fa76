// Stand-in for third-party bone, fracture, lightning and mesh-combining scripts (plug-ins not available): plain components that do nothing.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
}

public class DynamicBoneCollider : MonoBehaviour
{
}

public class PhysicsBoneController : MonoBehaviour
{
}

public class Outline : MonoBehaviour
{
}

public class FracturedObject : MonoBehaviour
{
    /// <summary>
    /// Both Explode overloads are empty here, so no chunks come loose or get pushed. The plug-in's
    /// fracture script breaks the object apart and pushes the pieces.
    /// </summary>
    public void Explode(Vector3 v3ExplosionPosition, float fExplosionForce)
    {
    }

    public void Explode(Vector3 v3ExplosionPosition, float fExplosionForce, float fRadius, bool bPlayExplosionSound, bool bInstanceExplosionPrefabs, bool bAlsoExplodeFree, bool bCheckStructureIntegrityAfter)
    {
    }
}

public class LighteningScript : MonoBehaviour
{
    public GameObject target;
    public float lineScale = 1f;
}

public class CombineChildrenAFS : MonoBehaviour
{
    public float GroundMaxDistance = 1f;
    public Terrain UnderlayingTerrain;
    public bool debugNormals;
}

public class WrinkleMapsDriver : MonoBehaviour
{
    public void ProxyWillRenderObject()
    {
    }

    public void ProxyRenderObject()
    {
    }
}
