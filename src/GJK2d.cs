/*
 * Tests pairs of HitArea shapes for overlap and, when they are apart, measures their gap. It does
 * this by searching the Minkowski difference (a shape1 point minus a shape2 point), built from
 * each shape's GetFarthestPointInDirection. Overlaps runs a GJK loop that grows a two- or
 * three-point simplex in the shared static list, dropping points in ProcessLine and
 * ProcessTriangle until the origin is enclosed or shown to be out of reach. Distance walks a
 * two-point edge of the difference toward the origin, keeping both shapes' support points so
 * FindClosestPoints can turn the final edge into a closest point on each shape. Circle pairs take
 * a direct shortcut in both.
 */
using UnityEngine;

public class GJK2D
{
    /// <summary>
    /// Pairs a point of the Minkowski difference with the two shape points that produced it, so the
    /// interpolation weights found on the difference can later be applied to each shape to recover
    /// its closest point.
    /// </summary>
    struct MinkowskiSumPoint
    {
        public Vector2 supportPoint1;
        public Vector2 supportPoint2;
        public Vector2 point;
        public MinkowskiSumPoint(Vector2 supportPoint1, Vector2 supportPoint2)
        {
            this.supportPoint1 = supportPoint1;
            this.supportPoint2 = supportPoint2;
            point = supportPoint1 - supportPoint2;
        }
    }

    /// <summary>
    /// Scratch simplex for Overlaps, shared by every call and cleared at the start of each; index 0
    /// is the oldest point and the last index the newest.
    /// </summary>
    private static MapleList<Vector2> simplex = new MapleList<Vector2>(3);
    /// <summary>
    /// Minimum progress toward the origin that a new support point must make for Distance to keep
    /// iterating.
    /// </summary>
    const float DistanceEpsilon = 1e-4f;

    /// <summary>
    /// Returns the gap, normal and closest points for separated shapes; an overlap, or a case where
    /// no normal toward the origin can be built, returns DistanceData.Empty with valid false.
    /// </summary>
    public static DistanceData Distance(HitArea shape1, HitArea shape2)
    {
        if (shape1 is HitCircle && shape2 is HitCircle)
        {
            HitCircle circle1 = shape1 as HitCircle;
            HitCircle circle2 = shape2 as HitCircle;

            Vector2 diff = circle2.Centre - circle1.Centre;
            float radius = circle1.Radius + circle2.Radius;

            // Separated or touching: for centres (0,0) and (5,0) with radii 1 and 2, 25 >= 9 and
            // the distance is 5 - 3 = 2; the contact points are then stepped from each centre
            // along the normalized difference, toward the other circle.
            if(diff.sqrMagnitude >= radius * radius)
            {
                var d = new DistanceData();
                d.distance = diff.magnitude - radius;
                diff = Calculator.Normalize(diff);
                d.normal = diff;
                d.point1 = circle1.Centre + diff * circle1.Radius;
                d.point2 = circle2.Centre + -diff * circle2.Radius;
                d.valid = true;
                return d;
            }else
            {
                // Overlapping circles have no separating distance, so an invalid result is
                // returned.
                return DistanceData.Empty;
            }
        }

        // The first search axis runs from shape1's centre toward shape2's; equal centres give no
        // axis to start from.
        Vector2 direction = shape2.Centre - shape1.Centre;
        if (Calculator.IsZero(direction.x) && Calculator.IsZero(direction.y)) // There seems to be a problem with glitches occuring when the centres are the same.
            return DistanceData.Empty;


        MinkowskiSumPoint worstPoint;
        MinkowskiSumPoint lastPoint = new MinkowskiSumPoint();
        // bestPoint and worstPoint are the extreme difference points along and against that axis,
        // and they form the starting edge.
        MinkowskiSumPoint bestPoint = Supports(shape1, shape2, direction);

        direction = -direction;
        worstPoint = Supports(shape1, shape2, direction);

        // Generate normal towards the origin on the line between bestPoint and worstPoint
        direction = GetPointOnSegmentClosestToPoint(Vector2.zero, worstPoint.point, bestPoint.point);

        // Each pass replaces one end of the edge with a new support point so the edge moves toward
        // the origin, for at most 30 passes.
        for (int iterations = 0; iterations < 30; iterations++)
        {
            // direction holds the edge's closest point to the origin, so negating it points from
            // the edge toward the origin.
            direction = -direction;
            if (Calculator.IsZero(direction.x) && Calculator.IsZero(direction.y)) // No normal possible! Must be origin
                return DistanceData.Empty;

            lastPoint = Supports(shape1, shape2, direction);
            if (ContainsOrigin(bestPoint.point, worstPoint.point, lastPoint.point)) // No demonstrable way to intersect this triangle
                return DistanceData.Empty;

            // Make sure that the last point we added actually passed the origin
            // If our point didn't pass the origin, the new point wont pass the origin, and we have found the closest edge.
            float diff = Vector2.Dot(lastPoint.point, direction);
            // Progress below DistanceEpsilon means no point of the difference lies meaningfully
            // closer, so the edge bestPoint-worstPoint is the closest feature.
            if (diff - Vector2.Dot(bestPoint.point, direction) < DistanceEpsilon)
            {
                direction = Calculator.Normalize(direction);

                var data = new DistanceData();
                data.normal = direction;
                // With a unit direction, -dot(point, direction) is the distance from the origin to
                // the edge's line, positive because direction points from the edge toward the
                // origin.
                data.distance = -Vector2.Dot(lastPoint.point, direction);

                FindClosestPoints(bestPoint, worstPoint, ref data);
                data.valid = true;
                return data;
            }

            Vector2 point1 = GetPointOnSegmentClosestToPoint(Vector2.zero, bestPoint.point, lastPoint.point);
            Vector2 point2 = GetPointOnSegmentClosestToPoint(Vector2.zero, lastPoint.point, worstPoint.point);
            float sqrMag1 = point1.sqrMagnitude;
            float sqrMag2 = point2.sqrMagnitude;

            // If the origin lies on one of the two new edges the shapes touch there, and a valid
            // result with a distance of about zero is built from that edge.
            if (Calculator.IsZero(sqrMag1))
            {
                direction = Calculator.Normalize(direction);
                var data = new DistanceData();
                data.distance = point1.magnitude;
                data.normal = direction;

                FindClosestPoints(bestPoint, lastPoint, ref data);
                data.valid = true;
                return data;
            }
            else if (Calculator.IsZero(sqrMag2))
            {
                direction = Calculator.Normalize(direction);
                var data = new DistanceData();
                data.distance = point2.magnitude;
                data.normal = direction;

                FindClosestPoints(lastPoint, worstPoint, ref data);
                data.valid = true;
                return data;
            }

            // Update the line and normal
            if (sqrMag1 < sqrMag2)
            {
                // The edge to the last point is closest to the origin. Removing the worst point will keep this region
                worstPoint = lastPoint;
                direction = point1;
            }
            else
            {
                // The edge from the last point to the worst point is closest to the origin. Removing the best point will keep this region
                bestPoint = lastPoint;
                direction = point2;
            }
        }

        // We did not manage to find an edge within acceptable iterations.
        direction = Calculator.Normalize(direction);
        // After 30 passes the current edge is used as if it had converged, so this result is still
        // marked valid.
        var d2 = new DistanceData();
        d2.normal = direction;
        d2.distance = -Vector2.Dot(lastPoint.point, direction);
        
        FindClosestPoints(bestPoint, worstPoint, ref d2);
        d2.valid = true;
        return d2;
    }

    /// <summary>
    /// Returns true when the shapes intersect; each false return fires when a new support point
    /// fails to pass the origin along the search direction, which shows that a separating axis
    /// exists.
    /// </summary>
    public static bool Overlaps(HitArea shape1, HitArea shape2)
    {
        if (shape1 is HitCircle && shape2 is HitCircle)
        {
            // Much faster than having the GJK2D Algorithm calculate this
            return SAT2D.OverlapCircleCircle(shape1 as HitCircle, shape2 as HitCircle);
        }
        simplex.Clear();

        Vector2 d = shape2.Centre - shape1.Centre;
        simplex.Add(Support(shape1, shape2, d));

        // If the farthest difference point along d does not get past the origin, the whole
        // difference lies on one side of it and the shapes are apart.
        if (Vector2.Dot(simplex[0], d) <= 0)
            return false;

        d = -d;

        // Reaching 50 passes without a verdict is reported as an overlap.
        for (int i = 0; i < 50; i++)
        {
            simplex.Add(Support(shape1, shape2, d));

            if (Vector2.Dot(simplex[simplex.Length - 1], d) <= 0)
                return false;

            // ProcessSimplex drops a point and aims d at the origin, or returns true once the
            // triangle encloses the origin.
            if (ProcessSimplex(ref d))
                return true;
        }

        return true;
    }


    /// <summary>
    /// Support point of the Minkowski difference: shape1's farthest point along direction minus
    /// shape2's farthest point against it.
    /// </summary>
    private static Vector2 Support(HitArea shape1, HitArea shape2, Vector2 direction)
    {
        // Minkowski Sum
        Vector2 p1 = shape1.GetFarthestPointInDirection(direction);
        Vector2 p2 = shape2.GetFarthestPointInDirection(-direction);
        return p1 - p2;
    }
    /// <summary>
    /// Same support point as Support, but keeping both shape points for FindClosestPoints.
    /// </summary>
    private static MinkowskiSumPoint Supports(HitArea shape1, HitArea shape2, Vector2 direction)
    {
        // Minkowski Sum
        Vector2 p1 = shape1.GetFarthestPointInDirection(direction);
        Vector2 p2 = shape2.GetFarthestPointInDirection(-direction);
        return new MinkowskiSumPoint(p1, p2);
    }
    /// <summary>
    /// The simplex holds 2 points after the second support and 3 after every later one, because
    /// ProcessTriangle removes a point whenever it returns false.
    /// </summary>
    private static bool ProcessSimplex(ref Vector2 direction)
    {
        if (simplex.Length == 2)
        {
            return ProcessLine(ref direction);
        }
        else if (simplex.Length == 3)
        {
            return ProcessTriangle(ref direction);
        }
        else
        {
            Debug.LogError("GJK Simplex should only have 2 or 3 points, but currently has " + simplex.Length);
        }
        return false;
    }
    private static bool ProcessLine(ref Vector2 direction)
    {
        Vector2 a = simplex[1];
        Vector2 b = simplex[0];

        Vector2 ab = b - a;
        Vector2 ao = -a;
        // a is the newest point and b the older one; the triple product is the part of ao
        // perpendicular to ab, scaled by |ab|², so the next search heads from the line toward the
        // origin.
        direction = TripleProduct(ab, ao, ab);
        // With the origin on the line that perpendicular part is zero, so a fixed perpendicular of
        // ab is used instead.
        if (Calculator.IsZero(direction.x) && Calculator.IsZero(direction.y))
        {
            direction.x = ab.y;
            direction.y = -ab.x;
        }
        return false;
    }
    private static bool ProcessTriangle(ref Vector2 direction)
    {
        Vector2 a = simplex[2];
        Vector2 b = simplex[1];
        Vector2 c = simplex[0];

        Vector2 ab = b - a;
        Vector2 ac = c - a;
        Vector2 ao = -a;

        // abPE is perpendicular to ab and points away from c; acPE is perpendicular to ac and
        // points away from b.
        Vector2 abPE = TripleProduct(ac, ab, ab);
        Vector2 acPE = TripleProduct(ab, ac, ac);

        float acPE_ao = Vector2.Dot(acPE, ao);

        // The origin is outside edge ac, so b (index 1) is dropped and the search continues past
        // that edge.
        if (acPE_ao >= 0)
        {
            simplex.RemoveAt(1);
            direction = acPE;
        }
        else
        {
            float abPE_ao = Vector2.Dot(abPE, ao);
            // The origin is inside both edges that meet at a, and the direction that produced a
            // already ruled out the far side of bc, so it lies inside the triangle.
            if (abPE_ao < 0)
                return true;

            simplex.RemoveAt(0);
            direction = abPE;
        }

        return false;
    }
    /// <summary>
    /// Each Cross is twice the signed area of the origin with one edge, and the origin is strictly
    /// inside only when all three share a sign. For a=(1,0), b=(0,1), c=(-1,-1) all three are 1, so
    /// the result is true; a point on an edge gives a zero and false.
    /// </summary>
    private static bool ContainsOrigin(Vector2 a, Vector2 b, Vector2 c)
    {
        float d = Cross(a, b);
        float e = Cross(b, c);
        float f = Cross(c, a);

        return d * e > 0 && d * f > 0;
    }
    /// <summary>
    /// Finds the closest point to the origin on segment a-b as weight v on a and u on b, then
    /// applies the same weights to each shape's support points. For a.point=(-1,1) and
    /// b.point=(1,1), u=v=0.5, so each point is the midpoint of its shape's two support points.
    /// </summary>
    private static void FindClosestPoints(MinkowskiSumPoint a, MinkowskiSumPoint b, ref DistanceData data)
    {
        Vector2 p1 = new Vector2();
        Vector2 p2 = new Vector2();

        Vector2 ab = b.point - a.point;
        // A zero-length segment has no direction to project onto, so a's points are used.
        if (Calculator.IsZero(ab.x) && Calculator.IsZero(ab.y))
        {
            p1 = a.supportPoint1;
            p2 = a.supportPoint2;
        }
        else
        {
            float t = Vector2.Dot(ab, ab);
            float u = -Vector2.Dot(ab, a.point) / t;
            float v = 1 - u;

            // A weight below 0 means the closest point lies past that end, so that endpoint's
            // shape points are used.
            if (v < 0)
            {
                p1 = b.supportPoint1;
                p2 = b.supportPoint2;
            }
            else if (u < 0)
            {
                p1 = a.supportPoint1;
                p2 = a.supportPoint2;
            }
            else
            {
                p1.x = a.supportPoint1.x * v + b.supportPoint1.x * u;
                p1.y = a.supportPoint1.y * v + b.supportPoint1.y * u;
                p2.x = a.supportPoint2.x * v + b.supportPoint2.x * u;
                p2.y = a.supportPoint2.y * v + b.supportPoint2.y * u;
            }
        }

        data.point1 = p1;
        data.point2 = p2;
    }
    private static float Cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }
    /// <summary>
    /// Computes b(a·c) - a(b·c); for a=(1,0), b=(0,1), c=(1,0) it gives (0,1).
    /// </summary>
    private static Vector2 TripleProduct(Vector2 a, Vector2 b, Vector2 c)
    {
        Vector2 tp = new Vector2();

        float f1 = a.x * c.x + a.y * c.y;
        float f2 = b.x * c.x + b.y * c.y;

        tp.x = b.x * f1 - a.x * f2;
        tp.y = b.y * f1 - a.y * f2;

        return tp;
    }
    /// <summary>
    /// Projects point onto the segment and clamps the parameter to 0..1; for point (0,0) and
    /// segment (-1,2) to (3,2), t = 4/16 = 0.25, giving (0,2).
    /// </summary>
    private static Vector2 GetPointOnSegmentClosestToPoint(Vector2 point, Vector2 linePoint1, Vector2 linePoint2)
    {
        Vector2 ap = point - linePoint1;
        Vector2 ab = linePoint2 - linePoint1;

        float ab2 = Vector2.Dot(ab, ab);
        float ap_ab = Vector2.Dot(ap, ab);

        // A zero-length segment returns its first end, which avoids dividing by zero.
        if (Calculator.IsZero(ab2))
            return linePoint1;
         
        float t = (ap_ab / ab2);
        t = Mathf.Clamp01(t);

        return ab * t + linePoint1;
    }
    /// <summary>
    /// Result of Distance: the normal, the gap and a closest point on each shape; Empty is the
    /// default value, with valid false.
    /// </summary>
    public struct DistanceData
    {
        public Vector2 normal;
        public float distance;
        public Vector2 point1;
        public Vector2 point2;
        public bool valid;

        public static DistanceData Empty = new DistanceData();
    }
}
