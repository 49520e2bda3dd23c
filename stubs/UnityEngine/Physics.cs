// Stand-in for Unity's 2D physics (these machines lack Unity), kept plain: bodies fall with
// gravity and move by their velocity, x then y, stopped by solid colliders; trigger contacts send
// OnTriggerEnter2D and OnTriggerExit2D; OverlapCircle finds colliders on the mask's layers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force, Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;

        /// <summary>The mass is 1: an impulse adds to the velocity, a force adds over one step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Engine.FrameTime;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Vector2 center => transform.position;

        /// <summary>The axis-aligned boxes of this shape near the area.</summary>
        internal abstract IEnumerable<Box> Boxes(Box area);

        internal abstract bool Touches(Vector2 point, float radius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);
        /// <summary>
        /// Only size and position count here, with no offset and the transform's scale and rotation
        /// ignored, while Unity applies all of them to the box.
        /// </summary>
        internal Box box => new(center.x - size.x / 2, center.y - size.y / 2, center.x + size.x / 2, center.y + size.y / 2);

        internal override IEnumerable<Box> Boxes(Box area) => new[] { box };

        internal override bool Touches(Vector2 point, float radius) => Physics2D.Touches(box, point, radius);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// A circle blocks movement as its bounding square in this stub, though Unity collides with
        /// the round shape.
        /// </summary>
        internal override IEnumerable<Box> Boxes(Box area) =>
            new[] { new Box(center.x - radius, center.y - radius, center.x + radius, center.y + radius) };

        internal override bool Touches(Vector2 point, float radius) => Vector2.Distance(center, point) < this.radius + radius;
    }

    /// <summary>One 1 x 1 cell for each tile of the tilemap on the same object.</summary>
    public class TilemapCollider2D : Collider2D
    {
        /// <summary>
        /// Every tile fills its whole 1 x 1 cell here, whatever its sprite, while Unity shapes tile
        /// colliders from the tile's sprite or collider type.
        /// </summary>
        internal override IEnumerable<Box> Boxes(Box area)
        {
            Tilemap tilemap = GetComponent<Tilemap>();
            Vector3 origin = transform.position;
            for (int x = Mathf.FloorToInt(area.minX - origin.x) - 1; x <= Mathf.FloorToInt(area.maxX - origin.x); x++)
            {
                for (int y = Mathf.FloorToInt(area.minY - origin.y) - 1; y <= Mathf.FloorToInt(area.maxY - origin.y); y++)
                {
                    if (tilemap.tiles.ContainsKey(new Vector3Int(x, y, 0))) yield return new Box(origin.x + x, origin.y + y, origin.x + x + 1, origin.y + y + 1);
                }
            }
        }

        internal override bool Touches(Vector2 point, float radius) =>
            Boxes(new Box(point.x - radius, point.y - radius, point.x + radius, point.y + radius)).Any(cell => Physics2D.Touches(cell, point, radius));
    }

    internal readonly record struct Box(float minX, float minY, float maxX, float maxY);

    public static class Physics2D
    {
        private const float Skin = 1e-4f;
        public static Vector2 gravity = new(0, -9.81f);
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Touches(point, radius)).ToArray();

        internal static bool Touches(Box box, Vector2 point, float radius)
        {
            float dx = point.x - Mathf.Clamp(point.x, box.minX, box.maxX), dy = point.y - Mathf.Clamp(point.y, box.minY, box.maxY);
            return dx * dx + dy * dy < radius * radius;
        }

        private static bool Overlap(Box a, Box b) =>
            a.minX < b.maxX - Skin && b.minX < a.maxX - Skin && a.minY < b.maxY - Skin && b.minY < a.maxY - Skin;

        private static Collider2D[] Colliders() => Engine.objects.ToArray()
            .Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();

        private static bool Simulated(GameObject go) => go.GetComponent<Rigidbody2D>() is Rigidbody2D body && body.simulated;

        private static bool Touching(Collider2D a, Collider2D b) => a is CircleCollider2D circle
            ? b.Touches(circle.center, circle.radius)
            : a.Boxes(default).Any(box => b is CircleCollider2D other ? Touches(box, other.center, other.radius) : b.Boxes(box).Any(cell => Overlap(box, cell)));

        internal static void Step(float deltaTime)
        {
            Collider2D[] colliders = Colliders();
            foreach (Rigidbody2D body in Engine.objects.ToArray().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Rigidbody2D>()).Where(b => b != null && b.simulated))
            {
                body.velocity += gravity * body.gravityScale * deltaTime;
                // Only an enabled solid box collider stops the body, so a body with just a circle
                // collider moves through solids here, unlike in Unity.
                BoxCollider2D shape = body.gameObject.components.OfType<BoxCollider2D>().FirstOrDefault(c => c.enabled && !c.isTrigger);
                Collider2D[] solids = colliders.Where(c => !c.isTrigger && c.gameObject != body.gameObject).ToArray();
                body.transform.position += new Vector3(Move(shape, solids, body.velocity.x * deltaTime, true, ref body.velocity.x), 0);
                body.transform.position += new Vector3(0, Move(shape, solids, body.velocity.y * deltaTime, false, ref body.velocity.y));
            }

            // Contacts of bodies that are not simulated stay as they were; the others are found anew.
            HashSet<(Collider2D, Collider2D)> now = new(contacts.Where(pair =>
                pair.Item1 && pair.Item2 && colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2)
                && !Simulated(pair.Item1.gameObject) && !Simulated(pair.Item2.gameObject)));
            // Only pairs with a trigger are tracked, so solid contacts send no OnCollisionEnter2D
            // and no pair gets OnTriggerStay2D, both of which Unity sends.
            foreach (Collider2D a in colliders.Where(c => Simulated(c.gameObject)))
            {
                foreach (Collider2D b in colliders.Where(c => c.gameObject != a.gameObject && (c.isTrigger || a.isTrigger) && Touching(a, c)))
                {
                    if (!now.Contains((b, a))) now.Add((a, b));
                }
            }
            foreach (var (a, b) in contacts.Where(pair => !now.Contains(pair)).ToArray())
            {
                contacts.Remove((a, b));
                Engine.Send(a.gameObject, "OnTriggerExit2D", b);
                Engine.Send(b.gameObject, "OnTriggerExit2D", a);
            }
            foreach (var (a, b) in now.Where(pair => !contacts.Contains(pair) && !contacts.Contains((pair.Item2, pair.Item1))).ToArray())
            {
                contacts.Add((a, b));
                Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        /// <summary>How far the shape may go along one axis before a solid collider stops it; a stop
        /// zeroes that part of the velocity.</summary>
        private static float Move(BoxCollider2D shape, Collider2D[] solids, float distance, bool alongX, ref float velocity)
        {
            if (shape == null || distance == 0) return distance;
            Box box = shape.box;
            Box swept = alongX
                ? box with { minX = Math.Min(box.minX, box.minX + distance), maxX = Math.Max(box.maxX, box.maxX + distance) }
                : box with { minY = Math.Min(box.minY, box.minY + distance), maxY = Math.Max(box.maxY, box.maxY + distance) };
            float allowed = distance;
            foreach (Box cell in solids.SelectMany(c => c.Boxes(swept)))
            {
                bool across = alongX ? box.minY < cell.maxY - Skin && cell.minY < box.maxY - Skin : box.minX < cell.maxX - Skin && cell.minX < box.maxX - Skin;
                if (!across) continue;
                float low = alongX ? cell.minX : cell.minY, high = alongX ? cell.maxX : cell.maxY;
                float min = alongX ? box.minX : box.minY, max = alongX ? box.maxX : box.maxY;
                if (distance > 0 && low >= max - Skin) allowed = Math.Min(allowed, low - max);
                if (distance < 0 && high <= min + Skin) allowed = Math.Max(allowed, high - min);
            }
            if (allowed != distance) velocity = 0;
            return allowed;
        }
    }
}
