/*
 * Mirrors an EdgeCollider2D as world-space points, a centre and a bounding rect, and treats that
 * point list as a polygon in every SAT2D query. SAT2D wraps from the last point back to the first
 * when it builds edge normals, so the edge is tested as the closed shape its points outline. A
 * getter that sees transform.hasChanged rebuilds the cache, and UpdateCollider re-reads the points
 * and offset, so it must run after either changes.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(EdgeCollider2D))]
public class HitEdge : HitArea
{
	// component references, cached for convenience
	public EdgeCollider2D edgeCollider { get; private set; }

    // polygon data
    private Rect aabb;
    private Vector2 centre;
    private Vector2[] vertices;
    /// <summary>
    /// Local collider points, kept so that each rebuild transforms the same list that sized
    /// vertices.
    /// </summary>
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
        edgeCollider = GetComponent<EdgeCollider2D>();
        UpdateCollider();
    }

    public override void UpdateCollider()
	{
		points = edgeCollider.points;
		// Sized from the same points array the loop reads, so the two lengths always match; the
		// point list itself is only refreshed here.
		vertices = new Vector2[points.Length];
		colliderOffset = edgeCollider.offset;
		UpdateVertices();
    }

    private void UpdateVertices()
    {
		var tf = transform;
        centre = tf.TransformPoint(colliderOffset);
        for(int i = 0; i < points.Length; ++i)
            vertices[i] = tf.TransformPoint(points[i] + colliderOffset);

		// The rect comes from the collider's own world bounds, not from the transformed vertices.
		var aabbMin = edgeCollider.bounds.min;
		var aabbMax = edgeCollider.bounds.max;
		aabb = Rect.MinMaxRect(aabbMin.x, aabbMin.y, aabbMax.x, aabbMax.y);
		// Clearing hasChanged lets the getters reuse these cached values until the transform moves
		// again. Another area on this object reads the same flag, so it stays set there.
		if(GetComponents<HitArea>().Length == 1)
			tf.hasChanged = false;
    }

	public override bool IsOverlapping(HitArea area)
	{
        return area.IsOverlappingHitEdge(this);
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
        // True makes the other area's routine report this edge as hitArea1.
        return area.TestHitEdge(this, true);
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
        // the edge first by default.
        return SAT2D.TestCircleVsPolygon(circle, this, Vertices, !flip);
	}

    public override Vector2 GetFarthestPointInDirection(Vector2 direction)
    {
        return HitPolygon.GetFarthestPointInDirection(Vertices, direction);
    }
}
