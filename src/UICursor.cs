/*
 * Moves an on-screen cursor sprite with either the gamepad move action or the mouse, and keeps it
 * in the middle of the camera view. Its sprite changes while Submit or the left mouse button is
 * held.
 */
using UnityEngine;

public class UICursor : MonoBehaviour
{
    public float cursorSpeed = 1f;

    public Sprite cursorUp;
    public Sprite cursorDown;

    /// <summary>
    /// Hides Component.transform behind a cached reference set in Awake.
    /// </summary>
    public new Transform transform { get; private set; }

    private SpriteRenderer spriteRenderer;

    private Vector3 previousMousePosition;

    private void Awake()
    {
        transform = gameObject.transform;
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = cursorUp;
    }

    private void Start()
    {
        previousMousePosition = Input.mousePosition;
    }

    private void Update()
    {
        transform.Translate(PlayerActions.Instance.Move.Value * cursorSpeed);
        transform.position = ClampWorldPoint(transform.position);
        
        // The mouse takes over only when it has moved, so a still mouse does not pull the cursor
        // back after gamepad movement.
        if (Input.mousePosition != previousMousePosition)
        {
            transform.position = ClampWorldPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            previousMousePosition = Input.mousePosition;
        }

        if (PlayerActions.Instance.Submit.IsPressed || Input.GetMouseButton(0))
        {
            spriteRenderer.sprite = cursorDown;
        }
        else
        {
            spriteRenderer.sprite = cursorUp;
        }
    }

    private Vector3 ClampWorldPoint(Vector3 point)
    {
        point.z = 0f;
        point = Camera.main.WorldToViewportPoint(point);
        // Viewport coordinates run from 0 to 1, so clamping to 0.1–0.9 keeps the cursor off the
        // outer tenth of each edge.
        point.x = Mathf.Clamp(point.x, 0.1f, 0.9f);
        point.y = Mathf.Clamp(point.y, 0.1f, 0.9f);
        point = Camera.main.ViewportToWorldPoint(point);
        point.z = 0f;
        return point;
    }
}
