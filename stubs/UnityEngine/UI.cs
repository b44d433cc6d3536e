// Stand-in for the Unity engine (not Unity; written from src/'s calls): the UI graphics, which only hold their values, and mesh effects.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Nothing is drawn; the values are kept for the game and the host to read.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>
        /// Sizes the RectTransform to the sprite's pixels.
        /// </summary>
        public void SetNativeSize()
        {
            RectTransform rt = transform as RectTransform;
            if (sprite != null && rt != null)
                rt.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    /// <summary>
    /// A component that rewrites its graphic's triangles; the stand-in never calls it by itself.
    /// </summary>
    public abstract class BaseMeshEffect : MonoBehaviour
    {
        protected BaseMeshEffect()
        {
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>
    /// The graphic's mesh, held as a stream of triangles (three vertices each).
    /// </summary>
    public class VertexHelper
    {
        List<UIVertex> triangles = new List<UIVertex>();

        /// <summary>
        /// Fills the list with a copy of the triangle stream.
        /// </summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(triangles);
        }

        public void Clear()
        {
            triangles.Clear();
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            triangles.AddRange(verts);
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}
