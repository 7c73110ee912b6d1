// Stand-in for the Unity engine: the built-in components that the game's scripts use. Nothing is
// drawn or heard; each keeps what it is told.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        /// <summary>No animation plays here.</summary>
        public void SetTrigger(string name)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>No sound device here.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Collider : Component
    {
        /// <summary>The host's size for triggers, on the ground plane.</summary>
        public float radius = 0.5f;
    }

    /// <summary>The ground is y = 0.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        /// <summary>
        /// Unlike Unity's CharacterController.Move, which returns collision flags and is stopped by
        /// other colliders, this stub moves through everything and only stops at the ground height
        /// y = 0.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position + motion;
            isGrounded = position.y <= 0;
            if (isGrounded) position.y = 0;
            transform.position = position;
        }
    }

    public class Mesh : Object
    {
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
        public Color color;

        public void SetTextureScale(string name, Vector2 value) => textureScales[name] = value;
        public Vector2 GetTextureScale(string name) => textureScales[name];
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
