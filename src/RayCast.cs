/*
 * Value types for ray queries: a ray whose distance defaults to infinity, and a result giving the
 * span from start to end along it.
 */
using UnityEngine;

public struct HitRay
{
	public Vector2 origin;
	public Vector2 direction;
	public float distance;

	public HitRay(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity)
	{
		this.origin = origin;
		this.direction = direction;
		this.distance = distance;
	}
}

public struct RayCastHit
{
    public HitRay ray;

    public HitArea hitArea;

	public float start;
	public float end;

    public bool valid;
    
    /// <summary>
    /// Default value with valid false, returned for each miss.
    /// </summary>
    public static RayCastHit Empty = new RayCastHit();

	public RayCastHit(HitRay ray, HitArea hitArea, float start, float end, bool valid)
	{
        this.ray = ray;
        this.hitArea = hitArea;
		this.start = start;
		this.end = end;
        this.valid = valid;
	}
}
