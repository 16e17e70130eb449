/*
 * Pooled visual driven by one ratio: setting ratio interpolates rotation and scale between their
 * start and end values. Setting color writes to the material copy that the renderer returns in
 * Awake.
 */
using UnityEngine;

public class GoldPattern : PoolItem
{
	public Vector3 startScale;
	public Vector3 endScale;
	public Quaternion startRotation;
	public Quaternion endRotation;
	
	private Transform _cachedTransform;
	private Material _material;
	private Color _color;
	private float _ratio;
	
	public void Awake()
	{
		_material = GetComponent<Renderer>().material;
		_cachedTransform = transform;
	}
	public float ratio
	{
		get {
			return _ratio;
		}
		set {
			_ratio = value;
			updateToRatio ();
		}
	}
	private void updateToRatio()
	{
		_cachedTransform.localRotation = Quaternion.Lerp (startRotation, endRotation, _ratio);
		_cachedTransform.localScale = Vector3.Lerp (startScale, endScale, _ratio);
	}
	
	public Color color
	{
		get {
			return _color;
		}
		set {
			_color = value;
			_material.color = _color;
		}
	}
}
