// Stand-in of the mesh explosion plug-in: MeshExploder records each Explode it gets (no fragments are made).
using UnityEngine;

namespace MeshExplosion
{
    public class MeshExploder : MonoBehaviour
    {
        public int explodeCount;
        public void Explode() { explodeCount++; }
    }
}
