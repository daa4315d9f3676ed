/*
 * Static overlap and hit routines for the hit area shapes. It offers boolean tests for circles and
 * axis-aligned rects, separating-axis tests that return a Hit with normal, overlap and separation,
 * and ray tests that return an entry and exit span along the ray. Polygon-like shapes are passed
 * as a HitArea plus its world vertex array, and a null area skips the bounding-rect early out. The
 * flip flag swaps which shape is reported as hitArea1 and negates the overlap, so callers that
 * arrive through double dispatch get the pair back in their own order.
 */
using UnityEngine;

/// Code based upon the Separating Axis Theorem.
/// It is adequate for the current needs.
///
public class SAT2D
{
    public static bool OverlapCircleCircle(HitCircle circleA, HitCircle circleB)
    {
        return OverlapCircleCircle(circleA.Centre, circleA.Radius, circleB.Centre, circleB.Radius);
    }

    /// <summary>
    /// Comparing the squared distance with the squared radius sum avoids a square root. The test is
    /// strict, so circles of radii 1 and 2 with centres 3 apart only touch and do not overlap,
    /// because 9 &lt; 9 is false.
    /// </summary>
    public static bool OverlapCircleCircle(Vector2 centreA, float radiusA, Vector2 centreB, float radiusB)
    {
        Vector2 d = centreA - centreB;
        float distanceSquared = Vector2.Dot(d, d);
        float radiiSum = radiusA + radiusB;
        return distanceSquared < (radiiSum * radiiSum);
    }

    public static bool OverlapAABBAABB(HitBox boxA, HitBox boxB)
    {
        return OverlapAABBAABB(boxA.AABB.min, boxA.AABB.max, boxB.AABB.min, boxB.AABB.max);
    }

    public static bool OverlapAABBAABB(Rect boxA, Rect boxB)
    {
        return OverlapAABBAABB(boxA.min, boxA.max, boxB.min, boxB.max);
    }

    /// <summary>
    /// The rects are separated only if one ends strictly before the other begins on an axis, so
    /// rects that share an edge count as overlapping, unlike in the strict circle tests.
    /// </summary>
    public static bool OverlapAABBAABB(Vector2 minA, Vector2 maxA, Vector2 minB, Vector2 maxB)
    {
        if(maxA[0] < minB[0] || minA[0] > maxB[0]) return false;
        if(maxA[1] < minB[1] || minA[1] > maxB[1]) return false;
        return true;
    }

    public static bool OverlapCircleAABB(HitCircle circle, HitBox box)
    {
        return OverlapCircleAABB(circle.Centre, circle.Radius, box.AABB.min, box.AABB.max);
    }

    public static bool OverlapCircleAABB(HitCircle circle, Rect aabb)
    {
        return OverlapCircleAABB(circle.Centre, circle.Radius, aabb.min, aabb.max);
    }

    public static bool OverlapCircleAABB(Vector2 centreA, float radiusA, Vector2 minB, Vector2 maxB)
    {
        // This is zero when the centre lies inside the rect, so any positive radius then overlaps.
        float dist = SquareDistancePointAABB(centreA, minB, maxB);
        return dist < radiusA * radiusA;
    }

	public static Hit TestCircleVsCircle(HitCircle circleA, HitCircle circleB, bool flip = false)
	{
        // Swapping before the math means the normal always points from hitArea2's centre toward
        // hitArea1's centre.
        var hitArea1 = flip ? circleB : circleA;
        var hitArea2 = flip ? circleA : circleB;

        float rad = hitArea1.Radius + hitArea2.Radius;
        Vector2 c1 = hitArea1.Centre;
        Vector2 c2 = hitArea2.Centre;
        float sqrDist = (c1 - c2).sqrMagnitude;

        if (sqrDist < rad * rad)
        {
            var hit = new Hit();
            hit.hitArea1 = hitArea1;
            hit.hitArea2 = hitArea2;
            hit.normal = Calculator.Normalize(c1 - c2);
            // Depth is the radius sum minus the centre distance, so radii 1 and 2 with centres 2
            // apart give 1. The overlap is taken as a magnitude, so it is never negative here.
            float dist = rad - Mathf.Sqrt(sqrDist);
            hit.separation = hit.normal * dist;
            hit.overlap = hit.separation.magnitude;
            hit.valid = true;
            return hit;
        }
        else
        {
            return Hit.Empty;
        }
	}

	public static Hit TestCircleVsPolygon(HitCircle circle, HitArea polygon, Vector2[] vertices, bool flip = false)
	{
        Vector2 c = circle.Centre;

        // quick AABB/Circle overlap test
        if(polygon != null)
        {
            if(!OverlapCircleAABB(c, circle.Radius, polygon.AABB.min, polygon.AABB.max))
                return Hit.Empty;
        }

        // find the closest point of the polygon to the circle
        float closestPointDistSq = float.PositiveInfinity;
        float currentDistSq = 0;
        Vector2 closestPoint = Vector2.zero;
        
        // Only vertices are searched, not points along the edges; the nearest one gives the extra
        // axis a circle needs besides the face normals.
        for(int i = 0; i < vertices.Length; ++i)
        {
            currentDistSq = (c - vertices[i]).sqrMagnitude;
            if(currentDistSq < closestPointDistSq)
            {
                closestPointDistSq = currentDistSq;
                closestPoint = vertices[i];
            }
        }

        // axis between the region from 0 to the closest polar point on the polygon
        var axis = Calculator.Normalize(closestPoint - c);

        // just like the polygon check, project the circle and polygon points 
        // onto the axis to get a 1D overlap check
        float inter = 0f;
        float minA = Vector2.Dot(axis, vertices[0]);
        float maxA = minA;

        for(int i = 1; i < vertices.Length; ++i)
        {   
            inter = Vector2.Dot(axis, vertices[i]);
            if(inter < minA) minA = inter;
            if(inter > maxA) maxA = inter;
        }

        // project the circle too
        float rad = circle.Radius;
        float radInv = -circle.Radius;
        // Shifting by the centre's projection puts the circle at the origin of the axis, so it
        // spans -rad to rad.
        float offset = Vector2.Dot(axis, -c);
        minA += offset;
        maxA += offset;

        // gap1 above zero means the polygon lies wholly past +rad, and gap2 above zero means it
        // lies wholly before -rad; either one is a separating axis.
        float gap1 = minA - rad;
        float gap2 = radInv - maxA;

        if(gap1 > 0 || gap2 > 0)
            return Hit.Empty;

        // Measured from the polygon's low end only: a projection of 0.5 to 4 against radius 1
        // gives ov = 0.5 - 1 = -0.5. It is never positive before the flip.
        float ov = -(rad - minA);
        if(flip) ov *= -1f;
    	Hit hit = new Hit();
        hit.overlap = ov;
        hit.normal = axis;

		float minOverlap = Mathf.Abs(ov);

        // Every face normal is tried as well; any gap ends the test with no hit, and otherwise the
        // axis with the smallest absolute overlap is kept.
        for(int i = 0; i < vertices.Length; ++i)
        {
            var t = FindNormalAxis(vertices, i);
            minA = Vector2.Dot(t, vertices[0]);
            maxA = minA;
            for(int j = 1; j < vertices.Length; ++j)
            {
                inter = Vector2.Dot(t, vertices[j]);
                if(inter < minA) minA = inter;
                if(inter > maxA) maxA = inter;
            }

            rad = circle.Radius;
            radInv = -circle.Radius;
            offset = Vector2.Dot(t, -c);
            minA += offset;
            maxA += offset;

            gap1 = minA - rad;
            gap2 = radInv - maxA;

            if(gap1 > 0 || gap2 > 0)
                return Hit.Empty;

            ov = -(rad - minA);
            if(flip) ov *= -1f;
            if(Mathf.Abs(ov) < minOverlap)
            {
                hit.normal = t;
                hit.overlap = ov;
                minOverlap = Mathf.Abs(ov);
            }
        }

        hit.hitArea1 = flip ? polygon : circle;
        hit.hitArea2 = flip ? circle : polygon;
        // With flip false the overlap is zero or negative and the normal is negated below; with
        // flip true the overlap was negated instead. Either way, separation equals the final
        // normal times the absolute overlap.
        hit.separation = hit.normal * hit.overlap;
        hit.valid = true;
        if(!flip) hit.normal = -hit.normal;
        return hit;
    }

	public static Hit TestPolygonVsPolygon(HitArea polygon1, Vector2[] vertices1, HitArea polygon2, Vector2[] vertices2, bool flip = false)
    {
		if(polygon1 != null && polygon2 != null)
        {
            if(!OverlapAABBAABB(polygon1.AABB.min, polygon1.AABB.max, polygon2.AABB.min, polygon2.AABB.max))
                return Hit.Empty;
        }

        // Each call tests only the first polygon's face normals, so both orders are needed. The
        // code treats a result with no hitArea1 as separated and returns it at once.
        var hit1 = CheckPolygons(polygon1, vertices1, polygon2, vertices2, flip);
        if(hit1.hitArea1 == null)
            return hit1;

        // The arguments are swapped here, so the flag is inverted to keep the caller's first shape
        // as hitArea1.
        var hit2 = CheckPolygons(polygon2, vertices2, polygon1, vertices1, !flip);
        if(hit2.hitArea1 == null)
            return hit2;

        // The smaller absolute overlap wins; on a tie, hit2 is returned.
        return (Mathf.Abs(hit1.overlap) < Mathf.Abs(hit2.overlap)) ? hit1 : hit2;
	}

    private static Hit CheckPolygons(HitArea polygon1, Vector2[] vertices1, HitArea polygon2, Vector2[] vertices2, bool flip = false)
    {
        float gap1 = 0;
        float gap2 = 0;

        // test each polygon 'face' for any separation
        float inter = 0f;
        float poly1Min = 0f;
        float poly1Max = 0f;
        float poly2Min = 0f;
        float poly2Max = 0f;
        float lowestOverlap = float.PositiveInfinity;
        Vector2 axis = Vector2.zero;
        var hit = new Hit();

        // Every edge normal of vertices1 is a candidate axis; both shapes are projected onto it
        // and compared as intervals.
        for(int i = 0; i < vertices1.Length; ++i)
        {
            axis = FindNormalAxis(vertices1, i);

            // project polygon1 onto the axis
            poly1Min = Vector2.Dot(axis, vertices1[0]);
            poly1Max = poly1Min;
            for(int p1 = 1; p1 < vertices1.Length; ++p1)
            {
                inter = Vector2.Dot(axis, vertices1[p1]);
                if(inter < poly1Min) poly1Min = inter;
                if(inter > poly1Max) poly1Max = inter;
            }

            // project polygon2 onto the axis
            poly2Min = Vector2.Dot(axis, vertices2[0]);
            poly2Max = poly2Min;
            for(int p2 = 1; p2 < vertices2.Length; ++p2)
            {
                inter = Vector2.Dot(axis, vertices2[p2]);
                if(inter < poly2Min) poly2Min = inter;
                if(inter > poly2Max) poly2Max = inter;
            }

            // check if the overlap valid - negative means they do not overlap,
            // positive means they do, and we can take the overlap amount for SAT
            gap1 = poly1Min - poly2Max;
            gap2 = poly2Min - poly1Max;
            if(gap1 > 0 || gap2 > 0)
                return Hit.Empty;

            // This equals poly1Min - poly2Max, which gap1 already bounds at zero or below. For
            // intervals 0 to 3 and 2 to 5 the gaps are -5 and -1, and ov is -5.
            float ov = -(poly2Max - poly1Min);
            if(flip) ov *= -1f;
            if(Mathf.Abs(ov) < lowestOverlap)
            {
                hit.normal = axis;
                hit.overlap = ov;
                lowestOverlap = Mathf.Abs(ov);
            }
        }

        hit.hitArea1 = flip ? polygon2 : polygon1;
        hit.hitArea2 = flip ? polygon1 : polygon2;
        // Separation is the negated normal times the signed overlap; on flip, both the overlap and
        // then the normal are negated.
        hit.separation = -(hit.normal * hit.overlap);
        hit.valid = true;

        if(flip)
            hit.normal = -hit.normal;

        return hit;
    }
    
	public static RayCastHit TestRayVsCircle(HitRay ray, HitCircle circle)
	{
        // Solves |m + t·d|² = r² as t² + 2bt + c = 0, which assumes a unit direction. Origin (-5,
        // 0), direction (1, 0) and a unit circle at the origin give b = -5, c = 24 and
        // discriminant 1, so start is 4 and end is 6.
        Vector2 m = ray.origin - circle.Centre;
        float b = Vector2.Dot(m, ray.direction);
        float c = Vector2.Dot(m, m) - (circle.Radius * circle.Radius);

        // The origin is outside the circle and the ray points away from it, so no root can lie
        // ahead.
        if(c > 0f && b > 0f)
            return RayCastHit.Empty;

		float discriminant = b * b - c;
		if(discriminant < 0f)
            return RayCastHit.Empty;

        float start = -b - Mathf.Sqrt(discriminant);
        float end = -b + Mathf.Sqrt(discriminant);
        // A negative start means the origin is inside the circle, so the span begins at the
        // origin.
        if (start < 0)
            start = 0;

		// Only finite rays are clipped: a span that starts beyond the length misses, and its end
		// is cut to the length.
		if(ray.distance != Mathf.Infinity)
		{
			if(start > ray.distance)
				return RayCastHit.Empty;
			if(end > ray.distance)
				end = ray.distance;
		}

		return new RayCastHit(ray, circle, start, end, true);
	}

    /// <summary>
    /// Clips the ray parameter against each edge's half-plane: entering edges raise start, leaving
    /// edges lower end, and the ray misses once start passes end. The edge normal (b.y - a.y, a.x -
    /// b.x) points outward for counterclockwise vertices, such as HitBox's corners.
    /// </summary>
    public static RayCastHit TestRayVsPolygon(HitRay ray, HitArea polygon, Vector2[] vertices)
    {
        float start = 0f;
        float end = float.MaxValue;
        // A finite ray begins with no lower limit and is clamped to 0 afterwards; an infinite ray
        // starts at 0 directly.
        if(ray.distance != float.PositiveInfinity)
            start = float.MinValue;

        for(int i = 0; i < vertices.Length; ++i)
        {
			Vector2 a = vertices[i];
			Vector2 b = (i == vertices.Length - 1) ? vertices[0] : vertices[i+1];
			var edgeNormal = Calculator.Normalize(new Vector2(b.y - a.y, a.x - b.x));

			var d = Vector2.Dot(a, edgeNormal);
			var segmentDotNormal = Vector2.Dot(edgeNormal, ray.direction);
			var rayDotNormal = d - Vector2.Dot(edgeNormal, ray.origin);

			if(segmentDotNormal == 0)
			{
                // The ray is parallel to this edge, and a negative rayDotNormal puts the origin on
                // its outer side, so the ray never enters.
                if(rayDotNormal < 0f)
                    return RayCastHit.Empty;
            }
            else
            {
                // The ray parameter at which the ray crosses this edge's line.
                float crossing = rayDotNormal / segmentDotNormal;

                // Moving against the outward normal means crossing into the polygon, so this
                // bounds start; otherwise it bounds end.
                if(segmentDotNormal < 0f)
                {
                    if(crossing > start)
                        start = crossing;
                }
                else
                {
                    if(crossing < end)
                        end = crossing;
                }

                if(start > end)
                    return RayCastHit.Empty;
            }
        }

        if(ray.distance != Mathf.Infinity)
		{
			if(start > ray.distance)
				return RayCastHit.Empty;
            if(end < 0f)
				return RayCastHit.Empty;

            if(start < 0f)
                start = 0;
            if(end > ray.distance)
                end = ray.distance;
		}

		return new RayCastHit(ray, polygon, start, end, true);
	}
    
    private static Vector2 FindNormalAxis(Vector2[] vertices, int index)
    {
        var orig = vertices[index];
        var next = (index >= vertices.Length - 1) ? vertices[0] : vertices[index + 1];
        var edge = next - orig;
        // Turns the edge 90 degrees counterclockwise, the opposite sense to the outward normal in
        // TestRayVsPolygon. For projection only the line matters, but the sign carries into the
        // hit normals.
        var perpendicular = new Vector2(-edge.y, edge.x);
        return Calculator.Normalize(perpendicular);
    }

    // Taken from Real-Time Collision Detection (2004)
    // When calculating the sqrDist, only consider distance to X/Y
    // if the point is not enclosed by those min/max sides
    // Merged into each axis calculation to remove a temporary array
    private static float SquareDistancePointAABB(Vector2 p, Vector2 minB, Vector2 maxB)
    {
        // Point (5, 1) against the rect from (0, 0) to (2, 2): x exceeds the max by 3 and adds 9,
        // y is inside and adds nothing, so the result is 9.
        float sqrDist = 0.0f;

        for(int i = 0; i < 2; ++i)
        {
            // For each axis count any excess distance outside each
            // interval of the bounding box (outside = less than min, greater than max)
            float value = p[i];
            if(value < minB[i]) sqrDist += (minB[i] - value) * (minB[i] - value);
            if(value > maxB[i]) sqrDist += (value - maxB[i]) * (value - maxB[i]);
        }

        return sqrDist;
    }
}
