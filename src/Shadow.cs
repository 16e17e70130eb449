/*
 * Each frame casts a ray straight down onto the ground layer and places the shadow child at the
 * hit point with no rotation. It then scales and fades the shadow by height. Height is clamped to
 * 0..reactDist and mapped to (reactDist - dist) / reactDist. On the ground this gives endScale at
 * shadowMaxAlpha, and at reactDist or above it gives startScale at zero alpha. For example,
 * reactDist 4 and dist 2 give 0.5, so the alpha is 0.125 of the maximum.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    public string shadowName = "shadow";
    public Vector3 startScale;
    public Vector3 endScale;
    public float reactDist;
    public float distOffset;
    public float shadowMaxAlpha;

    private Transform _cachedTransform;
    private Transform _shadow;
    private Quaternion _zeroRotation;

    public void Awake()
    {
        _zeroRotation = Quaternion.Euler(Vector3.zero);
        _cachedTransform = transform;
        _shadow = transform.Find(shadowName);
    }

    public void Update()
    {
        Vector2 hit = getGroundHitPos(_cachedTransform);
        float dist = _cachedTransform.position.y - hit.y + distOffset;

        _shadow.position = hit;
        _shadow.rotation = _zeroRotation;

        if (dist > reactDist)
        {
            dist = reactDist;
        }
        else if (dist < 0) {
            dist = 0;
        }

        // reactDist must be non-zero, since both terms divide by it.
        float percentage = 1 / reactDist * (reactDist - dist);

        _shadow.localScale = Vector3.Lerp(startScale, endScale, percentage);
        ColorUtils.setAlpha(_shadow.GetComponent<Renderer>(), Mathf.Pow(percentage, 3) * shadowMaxAlpha);
    }

    protected Vector2 getGroundHitPos(Transform target)
    {
        int mask = 1 << Statics.script.layerIdGround;
        return
            Physics2D.Raycast(
                target.position,
                Vector2.up * -1,
                int.MaxValue,
                mask
            ).point;
    }
}
