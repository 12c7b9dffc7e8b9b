// Stand-in for the game engine's 2D physics (issue: physics): bodies, colliders and contacts.
namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyConstraints2D constraints;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public class CapsuleCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
