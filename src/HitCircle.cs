/*
 * Mirrors a CircleCollider2D as a world-space centre, radius and square bounding rect, and sends
 * overlap, hit and ray queries to the matching SAT2D circle routines. The cached values are
 * rebuilt whenever a getter sees transform.hasChanged, and UpdateCollider re-reads the collider
 * offset. IsOverlapping and TestHitArea hand this circle to the other area so that it can pick the
 * routine for the pair.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(CircleCollider2D))]
public class HitCircle : HitArea
{
    // component references, cached for convenience
    public CircleCollider2D circleCollider { get; private set; }

    // circle data
    private Rect aabb;
    private Vector2 centre;
    private float radius;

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
    public float Radius
	{
		get {
			if(transform.hasChanged)
				UpdateVertices();
			return radius;
		}
	}

    protected override void Awake()
	{
        base.Awake();
        circleCollider = GetComponent<CircleCollider2D>();
        UpdateCollider();
		UpdateVertices();
    }

    /// <summary>
    /// Only the offset is copied; the radius is read from the collider's bounds on each rebuild.
    /// </summary>
    public override void UpdateCollider()
	{
		colliderOffset = circleCollider.offset;
		UpdateVertices();
    }

    /// <summary>
    /// The offset is transformed with the position, rotation and scale, like the polygon shapes,
    /// and the radius comes from the world bounds' x extent.
    /// </summary>
    private void UpdateVertices()
    {
        var tf = transform;
        centre = tf.TransformPoint(colliderOffset);
        // Half the width of the collider's world bounds, so the radius follows the collider as the
        // transform scales it.
        radius = circleCollider.bounds.extents.x;

        // Built around the centre rather than read from bounds: centre (3, 1) and radius 2 give
        // the rect from (1, -1) to (5, 3).
        aabb = Rect.MinMaxRect(centre.x - radius, centre.y - radius, centre.x + radius, centre.y + radius);
		// Clearing hasChanged here means later getters reuse the cached centre and radius. Another
		// area on this object reads the same flag, so it stays set there.
		if(GetComponents<HitArea>().Length == 1)
			tf.hasChanged = false;
    }

	public override bool IsOverlapping(HitArea area)
	{
        return area.IsOverlappingHitCircle(this);
	}

	public override bool IsOverlappingHitBox(HitBox box)
	{
        // Only the box's rotation is checked, since a circle looks the same at any rotation; an
        // unrotated box needs just the circle-versus-rect test.
        if(box.transform.rotation == Quaternion.identity)
            return SAT2D.OverlapCircleAABB(this, box.AABB);
        else
		    return SAT2D.TestCircleVsPolygon(this, box, box.Vertices, false).valid;
	}

	public override bool IsOverlappingHitEdge(HitEdge edge)
	{
        return SAT2D.TestCircleVsPolygon(this, edge, edge.Vertices, false).valid;
	}

	public override bool IsOverlappingHitPolygon(HitPolygon polygon)
	{
        return SAT2D.TestCircleVsPolygon(this, polygon, polygon.Vertices, false).valid;
	}

	public override bool IsOverlappingHitCircle(HitCircle circle)
	{
        return SAT2D.OverlapCircleCircle(this, circle);
	}

	public override RayCastHit TestHitRay(HitRay ray)
	{
		return SAT2D.TestRayVsCircle(ray, this);
	}

	public override Hit TestHitArea(HitArea area)
	{
        // The true flag makes the other area's routine name this circle as hitArea1.
        return area.TestHitCircle(this, true);
	}

	public override Hit TestHitBox(HitBox box,  bool flip = false)
	{
        // The circle is already the first argument here, so flip passes straight through, unlike
        // in the polygon classes.
        return SAT2D.TestCircleVsPolygon(this, box, box.Vertices, flip);
	}

	public override Hit TestHitEdge(HitEdge edge, bool flip = false)
	{
		return SAT2D.TestCircleVsPolygon(this, edge, edge.Vertices, flip);
	}

	public override Hit TestHitPolygon(HitPolygon polygon, bool flip = false)
	{
        return SAT2D.TestCircleVsPolygon(this, polygon, polygon.Vertices, flip);
	}

	public override Hit TestHitCircle(HitCircle circle, bool flip = false)
	{
        return SAT2D.TestCircleVsCircle(this, circle, flip);
	}

    public override Vector2 GetFarthestPointInDirection(Vector2 direction)
    {
        // Centre plus the radius along the normalized direction; with centre (0, 0), radius 2 and
        // direction (3, 4) this gives (1.2, 1.6).
        return Centre + (Radius * Calculator.Normalize(direction));
    }
}
