// Stand-in for the Universal Render Pipeline's 2D lights and shadows (namespace UnityEngine.Rendering.Universal):
// the state the scripts set; no light or shadow is rendered.
namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
    }

    public class ShadowCaster2D : Behaviour
    {
        public bool selfShadows;
        private Vector3[] m_ShapePath = null;
        private int m_ShapePathHash = 0;

        public Vector3[] shapePath => m_ShapePath;

        // Where the renderer would rebuild the shadow mesh once the shape's hash changes; nothing is rendered here.
        public void Update()
        {
        }
    }
}
