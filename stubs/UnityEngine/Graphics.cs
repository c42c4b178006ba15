// Stands in for the Unity engine: the camera and Graphics.DrawMesh. Nothing is rendered;
// each mesh handed to DrawMesh is recorded, as a copy, for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A camera that views the scene.
    /// </summary>
    public class Camera : Behaviour
    {
        private static Camera mainCamera;

        /// <summary>
        /// The scene's main camera, on a game object "Main Camera" made on first use.
        /// </summary>
        public static Camera main => mainCamera ??= new GameObject("Main Camera").AddComponent<Camera>();

        public float nearClipPlane { get; } = 0.3f;

        public float farClipPlane { get; } = 1000f;

        public bool orthographic { get; set; }

        /// <summary>
        /// Half the height that an orthographic camera shows.
        /// </summary>
        public float orthographicSize { get; set; }

        /// <summary>
        /// The colour the screen is cleared to.
        /// </summary>
        public Color backgroundColor { get; set; }
    }

    /// <summary>
    /// Draws meshes.
    /// </summary>
    public static class Graphics
    {
        /// <summary>
        /// (stand-in) What DrawMesh received this frame, in call order.
        /// </summary>
        public static List<DrawnMesh> Drawn { get; } = new List<DrawnMesh>();

        /// <summary>
        /// Draws mesh with material on layer for this frame.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
        {
            Drawn.Add(new DrawnMesh
            {
                Vertices = (Vector3[])mesh.vertices.Clone(),
                UVs = (Vector2[])mesh.uv.Clone(),
                Colors = (Color32[])mesh.colors32.Clone(),
                Triangles = (int[])mesh.triangles.Clone(),
                Texture = material.mainTexture,
                Layer = layer,
                RenderQueue = material.renderQueue
            });
        }

        /// <summary>
        /// (stand-in) A copy of one mesh as DrawMesh received it.
        /// </summary>
        public class DrawnMesh
        {
            public Vector3[] Vertices { get; init; }

            public Vector2[] UVs { get; init; }

            public Color32[] Colors { get; init; }

            public int[] Triangles { get; init; }

            /// <summary>
            /// The material's main texture at the call.
            /// </summary>
            public Texture Texture { get; init; }

            public int Layer { get; init; }

            /// <summary>
            /// The material's render queue at the call.
            /// </summary>
            public int RenderQueue { get; init; }
        }
    }
}
