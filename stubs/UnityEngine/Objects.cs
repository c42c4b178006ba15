// Stands in for the Unity engine: game objects and the components attached to them
// (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, Renderer, MeshRenderer,
// MeshFilter).

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine holds or loads.
    /// </summary>
    public class Object
    {
    }

    /// <summary>
    /// A thing in the scene that holds components.
    /// </summary>
    public class GameObject : Object
    {
        public GameObject(string name)
        {
            transform = new Transform { gameObject = this };
        }

        /// <summary>
        /// The object's position in the scene.
        /// </summary>
        public Transform transform { get; }

        /// <summary>
        /// Creates a component of type T attached to this object and returns it.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            return new T { gameObject = this };
        }
    }

    /// <summary>
    /// A part attached to a game object.
    /// </summary>
    public class Component : Object
    {
        /// <summary>
        /// The game object this component is attached to.
        /// </summary>
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// The transform of the game object this component is attached to.
        /// </summary>
        public Transform transform => gameObject.transform;
    }

    /// <summary>
    /// A component that can be enabled.
    /// </summary>
    public class Behaviour : Component
    {
    }

    /// <summary>
    /// Base of the scripts a game attaches to game objects.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }

    /// <summary>
    /// Where a game object is.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    /// <summary>
    /// Draws a game object with a material.
    /// </summary>
    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    /// <summary>
    /// Draws the mesh of the game object's MeshFilter.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Holds the mesh a game object shows.
    /// </summary>
    public class MeshFilter : Component
    {
        private Mesh ownMesh;

        /// <summary>
        /// This filter's own mesh, made on first use.
        /// </summary>
        public Mesh mesh => ownMesh ??= new Mesh();
    }
}
