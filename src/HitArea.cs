/*
 * Base class for collision shapes on GameObjects, with a static registry of every enabled
 * instance: OnEnable adds the instance and OnDisable removes it, and all queries scan that
 * registry in order, filtering by layer. Ray casts ask each area's TestHitRay. Overlap and hit
 * queries move this object's transform to a probe x,y (keeping z), run the subclass's
 * IsOverlapping or TestHitArea against every other registered area, and then put the transform
 * back. Overloads without a mask use collidesWith, and those without a position use the current
 * one. Subclasses supply the geometry, including GetFarthestPointInDirection, which GJK2D uses for
 * its support points.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class HitArea : MonoBehaviour
{
    // Store these here so they can be edited in the inspector
    public LayerMask collidesWith;

    /// <summary>
    /// Set in Awake from the GameObject; the probe queries below read and write this transform.
    /// </summary>
    public Transform transform { get; protected set; }
    public Collider2D collider2D { get; protected set; }
    /// <summary>
    /// Every enabled HitArea, created with room for 64 on the first OnEnable and shared by all
    /// subclasses.
    /// </summary>
    public static MapleList<HitArea> HitAreas{ get; private set; }
    
    /// <summary>
    /// Returns the first area, in registry order, whose TestHitRay reports a hit, which is not
    /// necessarily the nearest one; with no hit it returns RayCastHit.Empty.
    /// </summary>
    public static RayCastHit RayCast(HitRay ray, int layerMask = -5)
    {
        for(int i = 0; i < HitAreas.Length; i++)
        {
            if(Calculator.IsLayerInLayerMask(HitAreas[i].gameObject.layer, layerMask))
            {
                var rHit = HitAreas[i].TestHitRay(ray);
                if (rHit.hitArea != null)
                {
                    return rHit;
                }
            }
        }
        return RayCastHit.Empty;
    }
    /// <summary>
    /// Reuses the caller's list by clearing it, or creates one if it is null, then appends every
    /// hit in registry order.
    /// </summary>
    public static void RayCastAll(HitRay ray, ref MapleList<RayCastHit> hits, int layerMask = -5)
    {
        if (hits != null)
            hits.Clear();
        else
            hits = new MapleList<RayCastHit>();

        for (int i = 0; i < HitAreas.Length; i++)
        {
            if (Calculator.IsLayerInLayerMask(HitAreas[i].gameObject.layer, layerMask))
            {
                var rHit = HitAreas[i].TestHitRay(ray);
                if (rHit.hitArea != null)
                {
                    hits.Add(rHit);
                }
            }
        }
    }


    /// <summary>
    /// Overrides must call base.Awake for transform and collider2D to be set.
    /// </summary>
    protected virtual void Awake()
    {
        transform = gameObject.transform;
        collider2D = gameObject.GetComponent<Collider2D>();
    }
    /// <summary>
    /// Unity runs Awake before OnEnable on the same object, so transform is set before other areas'
    /// queries can reach this one.
    /// </summary>
    void OnEnable()
    {

        if (HitAreas == null)
            HitAreas = new MapleList<HitArea>(64);

        HitAreas.Add(this);
    }

    void OnDisable()
    {
        HitAreas.Remove(this);
    }

    public abstract Rect AABB { get; }
    public abstract Vector2 Centre { get; }

    public abstract RayCastHit TestHitRay(HitRay ray);

    // Returns the first HitArea object it collides with on the collidesWith layer mask
    public HitArea GetOverlap()
    {
        return GetOverlap(transform.position.x, transform.position.y, collidesWith);
    }
    public HitArea GetOverlap(float x, float y)
    {
        return GetOverlap(x, y, collidesWith);
    }
    public HitArea GetOverlap(Vector2 position)
    {
        return GetOverlap(position.x, position.y, collidesWith);
    }
    public HitArea GetOverlap(LayerMask layerMask)
    {
        return GetOverlap(transform.position.x, transform.position.y, layerMask);
    }
    public HitArea GetOverlap(Vector2 position, LayerMask layerMask)
    {
        return GetOverlap(position.x, position.y, layerMask);
    }
    /// <summary>
    /// Moves this object to (x, y) for the test, keeping z, and takes the first other area on
    /// layerMask that IsOverlapping reports, or null; the original position is restored before
    /// returning.
    /// </summary>
    public HitArea GetOverlap(float x, float y, LayerMask layerMask)
    {
        Vector3 originalPos = transform.position;
        Vector3 newPos = transform.position;
        newPos.x = x;
        newPos.y = y;
        transform.position = newPos;

        HitArea hit = null;

        for (int i = 0; i < HitAreas.Length; i++)
        {
            // Skipping itself keeps an area from being reported as overlapping its own shape.
            if (HitAreas[i] == this)
                continue;

            if (Calculator.IsLayerInLayerMask(HitAreas[i].gameObject.layer, layerMask) && IsOverlapping(HitAreas[i]))
            {
                hit = HitAreas[i];
                break;
            }
        }

        transform.position = originalPos;
        return hit;
    }

    public void GetOverlaps(ref MapleList<HitArea> hits)
    {
        GetOverlaps(transform.position.x, transform.position.y, collidesWith, ref hits);
    }
    public void GetOverlaps(float x, float y, ref MapleList<HitArea> hits)
    {
        GetOverlaps(x, y, collidesWith, ref hits);
    }
    public void GetOverlaps(Vector2 position, ref MapleList<HitArea> hits)
    {
        GetOverlaps(position.x, position.y, collidesWith, ref hits);
    }
    public void GetOverlaps(LayerMask layerMask, ref MapleList<HitArea> hits)
    {
        GetOverlaps(transform.position.x, transform.position.y, layerMask, ref hits);
    }
    public void GetOverlaps(Vector2 position, LayerMask layerMask, ref MapleList<HitArea> hits)
    {
        GetOverlaps(position.x, position.y, layerMask, ref hits);
    }
    /// <summary>
    /// Works like the single-result GetOverlap but collects every match; the list is cleared or
    /// created first so no stale entries remain.
    /// </summary>
    public void GetOverlaps(float x, float y, LayerMask layerMask, ref MapleList<HitArea> hits)
    {
        Vector3 originalPos = transform.position;
        Vector3 newPos = transform.position;
        newPos.x = x;
        newPos.y = y;
        transform.position = newPos;


        if(hits == null)
            hits = new MapleList<HitArea>();
        else
            hits.Clear();

        for (int i = 0; i < HitAreas.Length; i++)
        {
            if (HitAreas[i] == this)
                continue;

            if (Calculator.IsLayerInLayerMask(HitAreas[i].gameObject.layer, layerMask) && IsOverlapping(HitAreas[i]))
                hits.Add(HitAreas[i]);
        }

        transform.position = originalPos;
    }

    public Hit GetHit()
    {
        return GetHit(transform.position.x, transform.position.y, collidesWith);
    }
    public Hit GetHit(float x, float y)
    {
        return GetHit(x, y, collidesWith);
    }
    public Hit GetHit(Vector2 position)
    {
        return GetHit(position.x, position.y, collidesWith);
    }
    public Hit GetHit(LayerMask layerMask)
    {
        return GetHit(transform.position.x, transform.position.y, layerMask);
    }
    public Hit GetHit(Vector2 position, LayerMask layerMask)
    {
        return GetHit(position.x, position.y, layerMask);
    }
    /// <summary>
    /// Returns the first Hit whose hitArea1 is set, or a default Hit with valid false when nothing
    /// on the mask is hit.
    /// </summary>
    public Hit GetHit(float x, float y, LayerMask layerMask)
    {
        Vector3 originalPos = transform.position;
        Vector3 newPos = transform.position;
        newPos.x = x;
        newPos.y = y;
        transform.position = newPos;

        Hit hit = new Hit();

        for (int i = 0; i < HitAreas.Length; i++)
        {
            if (HitAreas[i] == this)
                continue;

            if (Calculator.IsLayerInLayerMask(HitAreas[i].gameObject.layer, layerMask))
            {
                hit = TestHitArea(HitAreas[i]);
                // A Hit with no hitArea1 counts as a miss and the search goes on; if the last area
                // tested misses, hit still holds that default value.
                if (hit.hitArea1 != null)
                    break;
            }
        }

        transform.position = originalPos;
        return hit;
    }

    public void GetHits(ref MapleList<Hit> hits)
    {
        GetHits(transform.position.x, transform.position.y, collidesWith, ref hits);
    }
    public void GetHits(float x, float y, ref MapleList<Hit> hits)
    {
        GetHits(x, y, collidesWith, ref hits);
    }
    public void GetHits(Vector2 position, ref MapleList<Hit> hits)
    {
        GetHits(position.x, position.y, collidesWith, ref hits);
    }
    public void GetHits(LayerMask layerMask, ref MapleList<Hit> hits)
    {
        GetHits(transform.position.x, transform.position.y, layerMask, ref hits);
    }
    public void GetHits(Vector2 position, LayerMask layerMask, ref MapleList<Hit> hits)
    {
        GetHits(position.x, position.y, layerMask, ref hits);
    }
    /// <summary>
    /// Collects, at the probe position, every Hit with hitArea1 set from every other area on
    /// layerMask.
    /// </summary>
    public void GetHits(float x, float y, LayerMask layerMask, ref MapleList<Hit> hits)
    {
        Vector3 originalPos = transform.position;
        Vector3 newPos = transform.position;
        newPos.x = x;
        newPos.y = y;
        transform.position = newPos;

        if (hits == null)
            hits = new MapleList<Hit>();
        else
            hits.Clear();
        for (int i = 0; i < HitAreas.Length; i++)
        {
            if (HitAreas[i] == this)
                continue;

            if (Calculator.IsLayerInLayerMask(HitAreas[i].gameObject.layer, layerMask))
            {
                Hit hit = TestHitArea(HitAreas[i]);
                if (hit.hitArea1 != null)
                    hits.Add(hit);
            }
        }

        transform.position = originalPos;
    }
    /// <summary>
    /// IsOverlapping and TestHitArea accept any HitArea; the typed variants below are the
    /// shape-specific tests each subclass implements.
    /// </summary>
    public abstract bool IsOverlapping(HitArea area);
    public abstract bool IsOverlappingHitBox(HitBox box);
    public abstract bool IsOverlappingHitEdge(HitEdge edge);
    public abstract bool IsOverlappingHitPolygon(HitPolygon polygon);
    public abstract bool IsOverlappingHitCircle(HitCircle circle);

    public abstract Hit TestHitArea(HitArea area);
    public abstract Hit TestHitBox(HitBox box, bool flip = false);
    public abstract Hit TestHitEdge(HitEdge edge, bool flip = false);
    public abstract Hit TestHitPolygon(HitPolygon polygon, bool flip = false);
    public abstract Hit TestHitCircle(HitCircle circle, bool flip = false);

    /// <summary>
    /// Farthest point of this shape along direction; GJK2D.Support and Supports combine two of
    /// these into a Minkowski difference point.
    /// </summary>
    public abstract Vector2 GetFarthestPointInDirection(Vector2 direction);
    public abstract void UpdateCollider();
}
/// <summary>
/// Result of TestHitArea; GetHit and GetHits treat a Hit with hitArea1 null as no hit, and Empty is
/// the all-default value.
/// </summary>
public struct Hit
{
    public HitArea hitArea1;
    public HitArea hitArea2;
    public Vector2 normal;
    public Vector2 separation;
    public float overlap;
    public bool valid;

    public static readonly Hit Empty = new Hit();
}
