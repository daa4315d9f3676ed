/*
 * Mirrors a PolygonCollider2D as world-space vertices, a centre and a bounding rect, and answers
 * overlap, hit and ray queries through SAT2D's polygon routines. A getter that sees
 * transform.hasChanged rebuilds the cache, and UpdateCollider re-reads the points and offset and
 * resizes the vertex array. The class also holds the static farthest-vertex search that HitBox and
 * HitEdge call for their own support points.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(PolygonCollider2D))]
public class HitPolygon : HitArea
{
    // component references, cached for convenience
    public PolygonCollider2D polygonCollider { get; private set; }

    // polygon data
    private Rect aabb;
    private Vector2 centre;
    private Vector2[] vertices;
    private Vector2[] points;

    // collider properties
    private Vector2 colliderOffset;

    public override Rect AABB
    {
        get {
			if(transform.hasChanged)
				UpdateVertices();
			return aabb;
		}
    }
	public override Vector2 Centre
	{
		get {
			if(transform.hasChanged)
				UpdateVertices();
			return centre;
        }
	}
	public Vector2[] Vertices
	{
		get {
			if(transform.hasChanged)
				UpdateVertices();
			return vertices;
		}
	}

	/// <summary>
	/// UpdateCollider sizes the array and builds the vertices.
	/// </summary>
	protected override void Awake()
	{
        base.Awake();
        polygonCollider = GetComponent<PolygonCollider2D>();
        UpdateCollider();
    }

    public override void UpdateCollider()
	{
		points = polygonCollider.points;
		// Resized on every read of the points, so vertices always has exactly one slot per cached
		// point.
		vertices = new Vector2[points.Length];
		colliderOffset = polygonCollider.offset;
		UpdateVertices();
    }

    private void UpdateVertices()
    {
		var tf = transform;
        // The centre is the transformed offset, which is the collider's local origin, not the
        // average of the vertices.
        centre = tf.TransformPoint(colliderOffset);
        for(int i = 0; i < points.Length; ++i)
            vertices[i] = tf.TransformPoint(points[i] + colliderOffset);

		var aabbMin = polygonCollider.bounds.min;
		var aabbMax = polygonCollider.bounds.max;
		aabb = Rect.MinMaxRect(aabbMin.x, aabbMin.y, aabbMax.x, aabbMax.y);
		// Clearing hasChanged makes the getters reuse the cached geometry until the transform
		// changes. Another area on this object reads the same flag, so it stays set there.
		if(GetComponents<HitArea>().Length == 1)
			tf.hasChanged = false;
    }

	public override bool IsOverlapping(HitArea area)
	{
        return area.IsOverlappingHitPolygon(this);
	}

	public override bool IsOverlappingHitBox(HitBox box)
	{
        return SAT2D.TestPolygonVsPolygon(this, Vertices, box, box.Vertices, false).valid;
	}

	public override bool IsOverlappingHitEdge(HitEdge edge)
	{
        return SAT2D.TestPolygonVsPolygon(this, Vertices, edge, edge.Vertices, false).valid;
	}

	public override bool IsOverlappingHitPolygon(HitPolygon polygon)
	{
        return SAT2D.TestPolygonVsPolygon(this, Vertices, polygon, polygon.Vertices, false).valid;
	}

	public override bool IsOverlappingHitCircle(HitCircle circle)
	{
        return SAT2D.TestCircleVsPolygon(circle, this, Vertices, false).valid;
	}

	public override RayCastHit TestHitRay(HitRay ray)
	{
		return SAT2D.TestRayVsPolygon(ray, this, Vertices);
	}

	public override Hit TestHitArea(HitArea area)
	{
        // True makes the other area's routine report this polygon as hitArea1.
        return area.TestHitPolygon(this, true);
	}

	public override Hit TestHitBox(HitBox box,  bool flip = false)
	{
        return SAT2D.TestPolygonVsPolygon(this, Vertices, box, box.Vertices, flip);
	}

	public override Hit TestHitEdge(HitEdge edge, bool flip = false)
	{
		return SAT2D.TestPolygonVsPolygon(this, Vertices, edge, edge.Vertices, flip);
	}

	public override Hit TestHitPolygon(HitPolygon polygon, bool flip = false)
	{
        return SAT2D.TestPolygonVsPolygon(this, Vertices, polygon, polygon.Vertices, flip);
	}

	public override Hit TestHitCircle(HitCircle circle, bool flip = false)
	{
        // Inverted because the circle routine names the circle first unless flipped; this keeps
        // the polygon first by default.
        return SAT2D.TestCircleVsPolygon(circle, this, Vertices, !flip);
    }

    public override Vector2 GetFarthestPointInDirection(Vector2 direction)
    {
        return GetFarthestPointInDirection(Vertices, direction);
    }

    /// <summary>
    /// Returns the vertex with the largest dot product with direction, so direction need not be
    /// normalized. Vertices (0, 0), (2, 1) and (1, 3) with direction (1, 0) give dots 0, 2 and 1,
    /// so (2, 1) is returned. At least one vertex is required, because index 0 is read before the
    /// loop.
    /// </summary>
    public static Vector2 GetFarthestPointInDirection(Vector2[] verts, Vector2 direction)
    {
        int mostExtreme = 0;
        float maxProduct = Vector2.Dot(verts[mostExtreme], direction);

		for(int i = 1; i < verts.Length; ++i)
		{
			float product = Vector2.Dot(verts[i], direction);
			// Strictly greater, so among equal dot products the earliest vertex wins.
			if(product > maxProduct)
			{
				maxProduct = product;
                mostExtreme = i;
			}
		}

        return verts[mostExtreme];
    }
}
