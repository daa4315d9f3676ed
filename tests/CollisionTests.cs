/*
 * Tests for the HitArea shapes: overlap queries with layer masks, pair overlaps in both orders,
 * hit separations, ray casts, collider offset and scale, rebuilding after edits, and GJK2D against
 * the overlap test. Make builds each shape on a new object, adding the collider first and then the
 * matching HitArea. Each test starts from Host.Clear so only its own areas exist. Expected numbers
 * come from the unit shapes: box half-width 1, circle radius 1, triangle base at y -1 and apex at
 * y 1.
 */
using UnityEngine;
using Xunit;

public class CollisionTests
{
	/// <summary>
	/// A box of size (2, 2), a circle of radius 1, a triangle (-1, -1), (1, -1), (0, 1) or an edge
	/// from (-1, 0) to (1, 0), at x, y, turned by angle, its collider moved by offsetX and scaled.
	/// </summary>
	static HitArea Make(string kind, float x, float y, float angle = 0f, float offsetX = 0f, float scale = 1f)
	{
		GameObject gameObject = new GameObject(kind);
		gameObject.transform.position = new Vector3(x, y, 0f);
		// Rotation is set only when an angle is given, leaving the default transform otherwise.
		if (angle != 0f)
			gameObject.transform.localEulerAngles = new Vector3(0f, 0f, angle);
		gameObject.transform.localScale = new Vector3(scale, scale, 1f);
		Vector2 offset = new Vector2(offsetX, 0f);
		HitArea area;
		if (kind == "box")
		{
			gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
			gameObject.GetComponent<BoxCollider2D>().offset = offset;
			area = gameObject.AddComponent<HitBox>();
		}
		else if (kind == "circle")
		{
			gameObject.AddComponent<CircleCollider2D>().radius = 1f;
			gameObject.GetComponent<CircleCollider2D>().offset = offset;
			area = gameObject.AddComponent<HitCircle>();
		}
		else if (kind == "polygon")
		{
			// Polygon and edge shapes take no offset here, so offsetX moves only boxes and
			// circles; scale applies to every shape through the transform.
			gameObject.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1f, -1f), new Vector2(1f, -1f), new Vector2(0f, 1f) };
			area = gameObject.AddComponent<HitPolygon>();
		}
		else
		{
			gameObject.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-1f, 0f), new Vector2(1f, 0f) };
			area = gameObject.AddComponent<HitEdge>();
		}
		// All mask bits set, so by default an area checks against every layer.
		area.collidesWith = -1;
		return area;
	}

	static void Near(float x, float y, Vector2 actual)
	{
		Assert.Equal(x, actual.x, 3);
		Assert.Equal(y, actual.y, 3);
	}

	[Fact]
	public void OverlapsFindAreasOnTheMaskButNeverTheCallerOrADisabledArea()
	{
		Host.Clear();
		HitArea caller = Make("box", 0f, 0f);
		caller.gameObject.layer = 3;
		// The caller only looks at layer 3, so the layer-4 box at (0, 1.5) overlaps it but is left
		// out until the mask includes bit 4; the box at x 9 is too far for any mask.
		caller.collidesWith = 1 << 3;
		HitArea near = Make("circle", 1.5f, 0f);
		near.gameObject.layer = 3;
		HitArea other = Make("box", 0f, 1.5f);
		other.gameObject.layer = 4;
		Make("box", 9f, 0f).gameObject.layer = 3;

		MapleList<HitArea> hits = null;
		caller.GetOverlaps(ref hits);
		Assert.Equal(new[] { near }, hits);
		caller.GetOverlaps((1 << 3) | (1 << 4), ref hits);
		Assert.Equal(new[] { near, other }, hits);
		Assert.Same(other, caller.GetOverlap(1 << 4));
		// At (6, 0) the caller spans x 5 to 7 and the far box 8 to 10, so nothing overlaps, and
		// afterwards the caller's position still reads zero.
		Assert.Null(caller.GetOverlap(6f, 0f));
		Assert.Equal(Vector3.zero, caller.transform.position);

		near.enabled = false;
		Assert.Null(caller.GetOverlap());
	}

	[Theory]
	[InlineData("box", "box", 2f, 0f, 0f, true)]
	[InlineData("box", "box", 2.1f, 0f, 0f, false)]
	[InlineData("box", "box", 2.3f, 0f, 45f, true)]
	[InlineData("box", "circle", 2.3f, 0f, 0f, false)]
	[InlineData("box", "circle", 2.3f, 0f, 45f, true)]
	[InlineData("box", "circle", 1.8f, 1.8f, 0f, false)]
	[InlineData("circle", "circle", 2f, 0f, 0f, false)]
	[InlineData("circle", "circle", 1.9f, 0f, 0f, true)]
	[InlineData("polygon", "box", 0f, 1.9f, 0f, true)]
	[InlineData("polygon", "box", 0f, 2.1f, 0f, false)]
	[InlineData("polygon", "circle", 0f, 1.9f, 0f, true)]
	[InlineData("polygon", "circle", 0f, 2.1f, 0f, false)]
	[InlineData("edge", "box", 0f, 1.1f, 0f, false)]
	[InlineData("edge", "box", 0f, 1.9f, 90f, true)]
	[InlineData("edge", "circle", 0f, 0.9f, 0f, true)]
	[InlineData("edge", "circle", 0f, 1.1f, 0f, false)]
	public void PairsOverlapBothWays(string first, string second, float x, float y, float angle, bool overlap)
	{
		Host.Clear();
		HitArea a = Make(first, 0f, 0f, angle);
		HitArea b = Make(second, x, y);

		// Worked cases from the data: boxes 2 apart touch edge to edge and count; rotated 45° a
		// box reaches about 1.414, so 2.3 away a box or circle overlaps it; circles exactly 2
		// apart do not count; a box at (1.8, 1.8) has its corner 0.8·√2 ≈ 1.13 from the circle's
		// centre, past radius 1.
		Assert.Equal(overlap ? b : null, a.GetOverlap());
		Assert.Equal(overlap ? a : null, b.GetOverlap());
	}

	[Theory]
	[InlineData("box", "box", 1.5f, 0f, -0.5f, 0f)]
	[InlineData("box", "box", 0f, -1.5f, 0f, 0.5f)]
	[InlineData("box", "circle", 1.5f, 0f, -0.5f, 0f)]
	[InlineData("circle", "box", 1.5f, 0f, -0.5f, 0f)]
	[InlineData("circle", "circle", 1.5f, 0f, -0.5f, 0f)]
	public void HitsSeparateTheFirstAreaFromTheSecond(string first, string second, float x, float y, float separationX, float separationY)
	{
		Host.Clear();
		HitArea a = Make(first, 0f, 0f);
		HitArea b = Make(second, x, y);
		// The far box is there so Assert.Single shows it adds no hit.
		Make("box", 9f, 9f);

		MapleList<Hit> hits = null;
		a.GetHits(ref hits);
		Hit hit = Assert.Single(hits);
		Assert.Same(a, hit.hitArea1);
		Assert.Same(b, hit.hitArea2);
		// Boxes 1.5 apart overlap by 0.5, so the first is pushed (-0.5, 0); the normal is the unit
		// vector of that push, hence twice the separation.
		Near(separationX, separationY, hit.separation);
		Near(separationX * 2f, separationY * 2f, hit.normal);
		Assert.Same(b, a.GetHit().hitArea2);
		// With 1.01 times the separation GetHit comes back without a first area.
		Assert.Null(a.GetHit(hit.separation * 1.01f).hitArea1);
	}

	[Theory]
	[InlineData("box", -5f, 0f, 1f, 0f, float.PositiveInfinity, 4f, 6f)]
	[InlineData("box", 0f, 0f, 1f, 0f, float.PositiveInfinity, 0f, 1f)]
	[InlineData("box", -5f, 0f, 1f, 0f, 4.5f, 4f, 4.5f)]
	[InlineData("box", 0f, 0.5f, 0f, 1f, 0.25f, 0f, 0.25f)]
	[InlineData("box", -5f, 0f, 1f, 0f, 3f, -1f, 0f)]
	[InlineData("box", -5f, 0f, -1f, 0f, float.PositiveInfinity, -1f, 0f)]
	[InlineData("circle", -5f, 0f, 1f, 0f, float.PositiveInfinity, 4f, 6f)]
	[InlineData("circle", 0f, 0f, 1f, 0f, float.PositiveInfinity, 0f, 1f)]
	[InlineData("circle", -5f, 0f, 1f, 0f, 4.5f, 4f, 4.5f)]
	[InlineData("circle", -5f, 0f, 1f, 0f, 3f, -1f, 0f)]
	[InlineData("circle", -5f, 0f, -1f, 0f, float.PositiveInfinity, -1f, 0f)]
	[InlineData("polygon", 0f, -5f, 0f, 1f, float.PositiveInfinity, 4f, 6f)]
	[InlineData("polygon", 0f, 0f, 0f, 1f, float.PositiveInfinity, 0f, 1f)]
	[InlineData("polygon", 0f, -5f, 0f, 1f, 5f, 4f, 5f)]
	[InlineData("polygon", 2f, 0f, 0f, 1f, float.PositiveInfinity, -1f, 0f)]
	public void RayCastFindsWhereTheRayEntersAndLeaves(string kind, float x, float y, float dx, float dy, float distance, float start, float end)
	{
		Host.Clear();
		HitArea area = Make(kind, 0f, 0f);

		// For the box: from (-5, 0) heading +x the ray enters at 4 and leaves at 6; from inside it
		// starts at 0; a distance of 4.5 cuts the end to 4.5, and 3 falls short. A start of -1 in
		// the data means a miss.
		RayCastHit hit = HitArea.RayCast(new HitRay(new Vector2(x, y), new Vector2(dx, dy), distance));
		Assert.Equal(start >= 0f ? area : null, hit.hitArea);
		if (start >= 0f)
		{
			Assert.Equal(start, hit.start, 3);
			Assert.Equal(end, hit.end, 3);
		}
	}

	[Fact]
	public void RayCastAllTakesEveryAreaOnTheMaskWithinTheDistance()
	{
		Host.Clear();
		HitArea box = Make("box", 0f, 0f);
		Make("circle", 5f, 0f).gameObject.layer = 2;
		HitArea polygon = Make("polygon", 10f, 0f);
		HitRay ray = new HitRay(new Vector2(-5f, 0f), new Vector2(1f, 0f));

		MapleList<RayCastHit> hits = null;
		HitArea.RayCastAll(ray, ref hits);
		// The circle on layer 2 is skipped by the default mask; box and polygon come back in that
		// order.
		Assert.Equal(new[] { box, polygon }, hits.ConvertAll(delegate (RayCastHit hit) { return hit.hitArea; }));
		HitArea.RayCastAll(ray, ref hits, -1);
		Assert.Equal(3, hits.Length);
		ray.distance = 12f;
		// Twelve units from x -5 reach x 7: the box and the circle at 4 to 6 are hit, while the
		// triangle, at x 9.5 to 10.5 on this line, is not.
		HitArea.RayCastAll(ray, ref hits, -1);
		Assert.Equal(2, hits.Length);
	}

	[Theory]
	[InlineData("box")]
	[InlineData("circle")]
	public void OffsetAndScaleMoveTheShapeWithItsCollider(string kind)
	{
		Host.Clear();
		// Offset 1 and scale 2 put a shape of half-width 2 at x 2, spanning 0 to 4, so a ray from
		// x -5 enters at 5 and leaves at 9.
		HitArea area = Make(kind, 0f, 0f, 0f, 1f, 2f);

		RayCastHit hit = HitArea.RayCast(new HitRay(new Vector2(-5f, 0f), new Vector2(1f, 0f)));
		Assert.Equal(5f, hit.start, 3);
		Assert.Equal(9f, hit.end, 3);
		Near(2f, 0f, area.Centre);
		Near(area.collider2D.bounds.min.x, area.collider2D.bounds.min.y, area.AABB.min);
		Near(area.collider2D.bounds.max.x, area.collider2D.bounds.max.y, area.AABB.max);
	}

	[Theory]
	[InlineData("box")]
	[InlineData("circle")]
	[InlineData("polygon")]
	[InlineData("edge")]
	public void UpdateColliderAfterAnEditRebuildsTheShapeInPlace(string kind)
	{
		Host.Clear();
		HitArea area = Make(kind, 0f, 0f);
		Near(0f, 0f, area.Centre);

		area.collider2D.offset = new Vector2(1f, 0f);
		area.UpdateCollider();
		Near(1f, 0f, area.Centre);
		// After the offset the centre is at x 1 and the shape reaches x 2, for all four kinds.
		Assert.Equal(2f, area.GetFarthestPointInDirection(new Vector2(1f, 0f)).x, 3);
	}

	[Fact]
	public void TwoAreasOnOneObjectBothFollowItsMove()
	{
		Host.Clear();
		HitArea box = Make("box", 0f, 0f);
		box.gameObject.AddComponent<CircleCollider2D>().radius = 1f;
		HitCircle circle = box.gameObject.AddComponent<HitCircle>();
		Near(0f, 0f, box.Centre);
		Near(0f, 0f, circle.Centre);

		box.transform.position = new Vector3(3f, 0f, 0f);
		Near(3f, 0f, box.Centre);
		Near(3f, 0f, circle.Centre);
		// The circle shares the box's transform, so its rightmost point follows the move to x 3
		// plus radius 1.
		Near(4f, 0f, circle.GetFarthestPointInDirection(new Vector2(1f, 0f)));
	}

	[Theory]
	[InlineData("box", "box", 5f, 0f, 3f, 1f, 0f)]
	[InlineData("box", "circle", 5f, 0f, 3f, 1f, 0f)]
	[InlineData("circle", "circle", 5f, 0f, 3f, 1f, 0f)]
	[InlineData("polygon", "box", 0f, 4f, 2f, 0f, 1f)]
	[InlineData("box", "box", 1.5f, 0f, -1f, 0f, 0f)]
	[InlineData("box", "circle", 1.5f, 0.5f, -1f, 0f, 0f)]
	[InlineData("polygon", "box", 0f, 1.9f, -1f, 0f, 0f)]
	public void GjkAgreesWithSatAndMeasuresTheGap(string first, string second, float x, float y, float gap, float closestX, float closestY)
	{
		Host.Clear();
		HitArea a = Make(first, 0f, 0f);
		HitArea b = Make(second, x, y);

		// GJK must agree with the HitArea overlap test; only separated pairs (gap of -1 in the
		// data means overlapping) give a valid distance.
		Assert.Equal(a.GetOverlap() != null, GJK2D.Overlaps(a, b));
		GJK2D.DistanceData distance = GJK2D.Distance(a, b);
		Assert.Equal(gap >= 0f, distance.valid);
		if (gap >= 0f)
		{
			Assert.Equal(gap, distance.distance, 3);
			Near(closestX, closestY, distance.point1);
			// Boxes 5 apart leave a gap of 3 from (1, 0); a box at (0, 4) sits 2 above the
			// triangle's apex (0, 1). The second point is the first moved along the normal by the
			// gap.
			Near(closestX + distance.normal.x * gap, closestY + distance.normal.y * gap, distance.point2);
		}
	}
}
