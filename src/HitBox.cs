/*
 * Keeps a world-space copy of a BoxCollider2D's four corners, centre and bounding rect, and
 * answers overlap, hit and ray queries against the other hit area shapes through SAT2D. Each
 * getter checks transform.hasChanged and rebuilds the cache through UpdateVertices when it is set.
 * UpdateCollider must run after the collider's size or offset changes, because those values are
 * copied rather than read live. IsOverlapping and TestHitArea hand this box to the other area,
 * which then picks the SAT2D routine for the pair.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider2D))]
public class HitBox : HitArea
{

    // component references, cached for convenience
    public BoxCollider2D boxCollider { get; private set; }

    // polygon data
    private Rect aabb;
    private Vector2 centre;
    private Vector2[] vertices;

    // collider properties
    private Vector2 colliderSize;
    private Vector2 colliderOffset;
    
    /// <summary>
    /// Taken from boxCollider.bounds in UpdateVertices, so under rotation it is the world rect
    /// enclosing the turned box, which is larger than the box itself.
    /// </summary>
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

	protected override void Awake()
	{
        base.Awake();
        boxCollider = GetComponent<BoxCollider2D>();
		// The array must exist before UpdateCollider runs, because UpdateCollider ends by calling
		// UpdateVertices, which writes the four corners into it.
		vertices = new Vector2[4];
        UpdateCollider();
		UpdateVertices();
    }

    public override void UpdateCollider()
	{
		colliderSize = boxCollider.size;
		colliderOffset = boxCollider.offset;
		UpdateVertices();
    }

    /// <summary>
    /// Each corner is half the size from the middle, moved by colliderOffset, then transformed, as
    /// the collider's bounds are.
    /// </summary>
    private void UpdateVertices()
    {
		var tf = transform;

		// Size (2, 1) with offset (1, 0) gives extentX 2, extentInvX 0, extentY 0.5 and extentInvY
		// -0.5, so the local corners span x 0 to 2 and y -0.5 to 0.5.
		float extentX = colliderSize.x / 2f + colliderOffset.x;
		float extentInvX = colliderOffset.x - colliderSize.x / 2f;
		float extentY = colliderSize.y / 2f + colliderOffset.y;
		float extentInvY = colliderOffset.y - colliderSize.y / 2f;

        centre = tf.TransformPoint(colliderOffset);
        // Corners go right-bottom, right-top, left-top, left-bottom, which is counterclockwise in
        // local space; SAT2D builds edge normals from each consecutive pair and wraps the last
        // corner back to the first.
        vertices[0] = tf.TransformPoint(extentX, extentInvY, 0);
        vertices[1] = tf.TransformPoint(extentX, extentY, 0);
        vertices[2] = tf.TransformPoint(extentInvX, extentY, 0);
        vertices[3] = tf.TransformPoint(extentInvX, extentInvY, 0);

		var aabbMin = boxCollider.bounds.min;
		var aabbMax = boxCollider.bounds.max;
		aabb = Rect.MinMaxRect(aabbMin.x, aabbMin.y, aabbMax.x, aabbMax.y);
		// Clearing hasChanged makes the other getters reuse these values until the transform
		// changes again. Another area on this object reads the same flag, so it stays set there.
		if(GetComponents<HitArea>().Length == 1)
			tf.hasChanged = false;
    }

	public override bool IsOverlapping(HitArea area)
	{
        return area.IsOverlappingHitBox(this);
	}

	public override bool IsOverlappingHitBox(HitBox box)
	{
        // With both boxes unrotated, each AABB equals its box, so the cheap rect test gives the
        // same answer as the full separating-axis test.
        if(transform.rotation == Quaternion.identity && box.transform.rotation == Quaternion.identity)
            return SAT2D.OverlapAABBAABB(AABB, box.AABB);
        else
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
        if(transform.rotation == Quaternion.identity)
            return SAT2D.OverlapCircleAABB(circle, AABB);
        else
		    return SAT2D.TestCircleVsPolygon(circle, this, Vertices, false).valid;
	}

	public override RayCastHit TestHitRay(HitRay ray)
	{
		return SAT2D.TestRayVsPolygon(ray, this, Vertices);
	}

	/// <summary>
	/// Passing true makes the other area's routine report this box as hitArea1, so the result reads
	/// as if the test had been run from this side.
	/// </summary>
	public override Hit TestHitArea(HitArea area)
	{
        return area.TestHitBox(this, true);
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
        // TestCircleVsPolygon names the circle first unless flipped, so the inverted flag puts
        // this box first by default.
        return SAT2D.TestCircleVsPolygon(circle, this, Vertices, !flip);
	}

    public override Vector2 GetFarthestPointInDirection(Vector2 direction)
    {
        return HitPolygon.GetFarthestPointInDirection(Vertices, direction);
    }
}
