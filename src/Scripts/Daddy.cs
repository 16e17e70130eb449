/*
 * Drives a two-legged walking character by overriding hooks of Character: Start finds the body,
 * head, eyes, leg pieces and shadows by child name and ends with doneInitiating. Walking
 * alternates torque between the two upper legs (nextLeg picks which) while balanceCorrection
 * pushes the body toward the midpoint of the two feet. Each baseUpdate raycasts under the body and
 * both feet to place and scale shadows and to time alternating footstep sounds. Eye blinks are
 * HOTween scale tweens guarded by per-eye flags. startHighscore pulls the body up and plants the
 * feet with kinematic spring anchors, finishing in charRaised.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class Daddy : Character
{

	#region Fields

	/// <summary>
	/// Upper leg that gets the forward torque and the one that gets the opposite torque; both stay
	/// null until nextLeg has run once, so applyWalkForce depends on it.
	/// </summary>
	private Transform _legTarget;
	private Transform _legOther;
	private Transform _legLeft1;
	private Transform _legRight1;
	private Transform _legLeft2;
	private Transform _legRight2;

	private Transform _shadowBody;
	/// <summary>
	/// Added to the ground hit point after charOffsetPos is subtracted, lifting each shadow
	/// slightly above the ground.
	/// </summary>
	private Vector2 _shadowLegOffset = new Vector2(0, 0.05f);
	private Vector2 _shadowBodyOffset = new Vector2(0, 0.05f);
	private Transform _head;

	private Transform _shadowLegLeft;
	private Transform _shadowLegRight;

	private Transform _endLeft;
	private Transform _endRight;

	private HingeJoint2D _jointLeft2;
	private HingeJoint2D _jointRight2;

	/// <summary>
	/// Limits read from the scene in Start so nextLeg can put them back after setStartJointLimits
	/// replaces them with a fixed range.
	/// </summary>
	private JointAngleLimits2D _jointLeft2Limits;
	private JointAngleLimits2D _jointRight2Limits;

	private Transform _legLeft1Graphic;
	private Transform _legRight1Graphic;

	//sound
	private bool _playLeft;
	private bool _playRight;
	/// <summary>
	/// Each foot cycles its id 0, 1, 0, ... so consecutive steps of the same foot alternate between
	/// two step sounds.
	/// </summary>
	private int _stepSoundIdLeft;
	private int _stepSoundIdRight;

	//---------expression
	private Transform _eyeLeft;
	private Transform _eyeRight;

	/// <summary>
	/// Starts at float.MaxValue, which exceeds any threshold from Random.Range(2, 10), so the first
	/// beforeWalking call blinks at once; adding deltaTime to MaxValue leaves it at MaxValue.
	/// </summary>
	private float _startBlink = float.MaxValue;

	/// <summary>
	/// Set when a blink tween starts and cleared by its OnComplete callback; while set, blink
	/// requests without overwrite are ignored.
	/// </summary>
	private bool _eyeLeftBlinking;
	private bool _eyeRightBlinking;

	private Tweener _tweenerEyeLeft1;
	private Tweener _tweenerEyeLeft2;
	private Tweener _tweenerEyeRight1;
	private Tweener _tweenerEyeRight2;

	/// <summary>
	/// One-shot latch: set the first time the body comes within 2 units of the ground, whether or
	/// not the scared blink then plays.
	/// </summary>
	private bool _scaredEyesFired;
	#endregion

	#region MonoBehaviour
	public override void Start()
	{
		base.Start();

		setBody(cachedTransform.Find("char-body"));

		_head = body.Find("head");
		softBody = _head.Find("base").GetComponent<MeshDistort>();
		cachedTransformSpeechBubble = _head.Find("front-of-mouth");

		_eyeLeft = _head.Find("eye-left");
		_eyeRight = _head.Find("eye-right");

		_shadowBody = cachedTransform.Find("char-shadow-body");

		_shadowLegLeft = cachedTransform.Find("char-shadow-leg-left");
		_shadowLegRight = cachedTransform.Find("char-shadow-leg-right");

		//getters
		_legLeft2 = cachedTransform.Find("char-leg-left-2");
		_legRight2 = cachedTransform.Find("char-leg-right-2");

		//between(leg2, foot) joints (between leg2 and a foot)
		_jointLeft2 = _legLeft2.GetComponent<HingeJoint2D>();
		_jointRight2 = _legRight2.GetComponent<HingeJoint2D>();

		_legLeft1 = cachedTransform.Find("char-leg-left-1");
		_legRight1 = cachedTransform.Find("char-leg-right-1");

		//foot
		_endLeft = cachedTransform.Find("char-leg-left-2").Find("end");
		_endRight = cachedTransform.Find("char-leg-right-2").Find("end");

		//leg graphics
		_legLeft1Graphic = cachedTransform.Find("leg-left-1-graphic");
		_legRight1Graphic = cachedTransform.Find("leg-right-1-graphic");

		// Copied before any change so nextLeg can restore the scene's hinge limits when walking
		// begins.
		_jointLeft2Limits = _jointLeft2.limits;
		_jointRight2Limits = _jointRight2.limits;
		doneInitiating();
	}

	/// <summary>
	/// min equals max, so each lower leg is held at a single 2 degree hinge angle and cannot bend
	/// until nextLeg restores the cached limits.
	/// </summary>
	protected override void setStartJointLimits()
	{
		JointAngleLimits2D limit = new JointAngleLimits2D();
		limit.min = 2;
		limit.max = 2;
		_jointLeft2.limits = limit;
		_jointRight2.limits = limit;
	}

	protected override void beforeWalking()
	{
		_startBlink += Time.deltaTime;
		// A new random threshold is drawn every frame, so the wait between idle blinks varies and
		// is not a fixed 2 to 10 seconds.
		if (_startBlink > Random.Range(2f, 10f))
		{
			_startBlink = 0;
			blinkEyeLeft(0, 0.1f, true);
			blinkEyeRight(0, 0.1f, true);
		}
		balanceCorrection();
	}

	protected override void applyWalkForce()
	{
		// The other leg gets twice the torque in the opposite direction; for example speed 10 and
		// deltaTime 0.02 give 0.2 on the target leg and -0.4 on the other.
		_legOther.GetComponent<Rigidbody2D>().AddTorque(-speed * 2f * Time.deltaTime);
		_legTarget.GetComponent<Rigidbody2D>().AddTorque(speed * Time.deltaTime);
	}

	protected override void updateHeadRotation(float ratio)
	{
		// Finds the midpoint between the feet: feet at x 1 and 3 give min 1 plus half-gap 1, so
		// middle 2; with the body at 1.5 the head tilts 0.5 * 6 * ratio = 3 * ratio degrees.
		float distMin = Mathf.Min(_endLeft.position.x, _endRight.position.x);
		float distAdd = Mathf.Abs(_endLeft.position.x - _endRight.position.x) * 0.5f;
		float middle = distMin + distAdd;

		float distanceToCenter = middle - body.position.x;

		_head.rotation = Quaternion.Euler(new Vector3(0, 0, distanceToCenter * 6f * ratio));
	}

	protected override void updateLegParts()
	{
		// The visible upper-leg sprites follow the physics legs each frame, then rotate to point
		// at the lower leg.
		_legRight1Graphic.position = _legRight1.position;
		_legLeft1Graphic.position = _legLeft1.position;

		lookAt2D(_legRight1Graphic, _legRight2, 0.5f);
		lookAt2D(_legLeft1Graphic, _legLeft2, 0.5f);
	}

	public override float getCharacterDistance()
	{

		if (body == null)
		{
			return 0f;
		}
		else
		{
			// The furthest right of the body (plus 0.4) and both feet; 0 before the body exists.
			return Mathf.Max(new float[]{body.position.x + 0.4f, _endLeft.position.x, _endRight.position.x});
		}

	}

	public override Transform getBody()
	{
		return body;
	}

	public override Vector3 getHeadPosition()
	{
		if (_head == null)
		{
			return Vector3.zero;
		}
		else
		{
			return _head.position;
		}
	}

	protected override void baseUpdate()
	{
		Vector2 hitPos;
		float dist;

		//send raycast from the body pos, analyze the shadow scale and opacity
		hitPos = getGroundHitPos(body);
		// Shadows sit under the ground hit point in local space; dist, the vertical gap to the
		// ground, sets their scale and opacity through scaleShadow.
		_shadowBody.localPosition = hitPos - charOffsetPos + _shadowBodyOffset;
		dist = Mathf.Abs(hitPos.y - body.position.y);
		scaleShadow(_shadowBody, 0.6f, 1f, dist, 0);

		if (!_scaredEyesFired)
		{
			if (dist < 2f)
			{
				_scaredEyesFired = true;

				// Only a fast vertical speed (above 4) at that first close approach widens the
				// eyes to a y-scale of 3.5 without animating back; overwrite cuts off any blink in
				// progress.
				if ((Mathf.Abs(body.GetComponent<Rigidbody2D>().velocity.y) > 4f))
				{
					blinkEyeLeft(3.5f, 0.15f, false, true);
					blinkEyeRight(3.5f, 0.15f, false, true);	
				}
			}
		}

		//leg left
		float minDistStep = 0.1f;
		float maxDistStep = 0.17f;

		hitPos = getGroundHitPos(_endLeft);
		_shadowLegLeft.localPosition = hitPos - charOffsetPos + _shadowLegOffset;
		dist = Mathf.Abs(hitPos.y - _endLeft.position.y);
		scaleShadow(_shadowLegLeft, 0.15f, 1f, dist, -1.5f);

		//sound
		if (!hasDied)
		{
			if (dist < minDistStep)
			{
				if (_playLeft)
				{
					if (_stepSoundIdLeft == 0)
					{
						cachedSoundEffects.play(cachedSoundEffects.step2, -1, true);
					}
					else if (_stepSoundIdLeft == 1)
					{
						cachedSoundEffects.play(cachedSoundEffects.step4, -1, true);
					}
					// Roughly one step in ten also triggers a blink of that side's eye.
					if (Random.value < 0.1f)
					{
						blinkEyeLeft(0, 0.1f, true);
					}
					_playLeft = false;
					_stepSoundIdLeft++;
					if (_stepSoundIdLeft >= 2)
					{
						_stepSoundIdLeft = 0;
					}
				}
			}
			else if (dist > maxDistStep)
			{
				_playLeft = true;
			}
		}

		//leg right
		hitPos = getGroundHitPos(_endRight);
		_shadowLegRight.localPosition = hitPos - charOffsetPos + _shadowLegOffset;
		dist = Mathf.Abs(hitPos.y - _endRight.position.y);
		scaleShadow(_shadowLegRight, 0.15f, 1f, dist, -1.5f);

		//sound
		if (!hasDied)
		{
			if (dist < minDistStep)
			{
				if (_playRight)
				{
					// Same logic as the left foot but with step1 and step3, so the two feet sound
					// different.
					if (_stepSoundIdRight == 0)
					{
						cachedSoundEffects.play(cachedSoundEffects.step1, -1, true);
					}
					else if (_stepSoundIdRight == 1)
					{
						cachedSoundEffects.play(cachedSoundEffects.step3, -1, true);
					}

					if (Random.value < 0.1f)
					{
						blinkEyeRight(0, 0.1f, true);
					}
					_playRight = false;
					_stepSoundIdRight++;
					if (_stepSoundIdRight >= 2)
					{
						_stepSoundIdRight = 0;
					}
				}
			}
			else if (dist > maxDistStep)
			{
				_playRight = true;
			}
		}
	}

	public override Vector3 getHeadPostition()
	{
		if (_head == null)
		{
			return Vector3.zero;
		}
		return _head.position;
	}

	/// <summary>
	/// Landing forces a full blink on both eyes, then shifts each eye sideways by fallForce.x *
	/// 0.005 (fallForce.x 20 gives 0.1) for 0.1 s and tweens it back to the position captured here.
	/// </summary>
	protected override void onGroundHit()
	{
		base.onGroundHit();
		blinkEyeLeft(0, 0.1f, true, true);
		blinkEyeRight(0, 0.1f, true, true);

		float speed = 0.1f;
		Vector3 pos = new Vector3(fallForce.x * 0.005f, 0, 0);
		HOTween.To(_eyeLeft, speed, new TweenParms().Prop("localPosition", _eyeLeft.localPosition + pos).Ease(EaseType.Linear));
		HOTween.To(_eyeLeft, speed, new TweenParms().Delay(speed).Prop("localPosition", _eyeLeft.localPosition).Ease(EaseType.Linear));

		HOTween.To(_eyeRight, speed, new TweenParms().Prop("localPosition", _eyeRight.localPosition + pos).Ease(EaseType.Linear));
		HOTween.To(_eyeRight, speed, new TweenParms().Delay(speed).Prop("localPosition", _eyeRight.localPosition).Ease(EaseType.Linear));

		fallForce.y = 1f;
	}

	#endregion
	#region Balance

	/// <summary>
	/// Pushes the body horizontally toward the feet midpoint: with the default amount -30 a body
	/// 0.2 right of center gets a force of -6. Skipped after death unless force is true.
	/// </summary>
	private void balanceCorrection(float amount = -30, bool force = false)
	{
		if (hasDied && !force)
		{
			return;
		}
		if (body == null)
		{
			return;
		}

		float balanceDeltaX = getBalanceDeltaX();
		body.GetComponent<Rigidbody2D>().AddForce(new Vector2(balanceDeltaX * amount, 0));
	}

	private float getBalanceDeltaX()
	{
		return body.transform.position.x - getLegsCenter();
	}

	#endregion
	#region Helpers

	protected override void nextLeg()
	{
		// legCode -1 marks the first step: the lower legs get their scene limits back and can bend
		// from now on.
		if (legCode == -1)
		{
			//set joint limits
			_jointLeft2.limits = _jointLeft2Limits;
			_jointRight2.limits = _jointRight2Limits;
		}

		// Cycles legCode 0, 1, 0, ...; code 0 drives the right upper leg forward, code 1 the left.
		legCode++;
		if (legCode >= 2)
		{
			legCode = 0;
		}

		if (legCode == 0)
		{
			_legTarget = _legRight1;
			_legOther = _legLeft1;
		}
		else if (legCode == 1)
		{
			_legTarget = _legLeft1;
			_legOther = _legRight1;
		}
	}

	/// <summary>
	/// Same midpoint as updateHeadRotation; balanceCorrection and startHighscore both measure from
	/// it.
	/// </summary>
	protected override float getLegsCenter()
	{
		float distMin = Mathf.Min(_endLeft.position.x, _endRight.position.x);
		float distMax = Mathf.Max(_endLeft.position.x, _endRight.position.x);
		float distAdd = (distMax - distMin) * 0.5f;
		return distMin + distAdd;
	}

	/// <summary>
	/// True only when the body's x lies strictly between the feet; equal positions count as not
	/// split.
	/// </summary>
	protected override bool isSplit()
	{
		float distMin = Mathf.Min(_endLeft.position.x, _endRight.position.x);
		float distMax = Mathf.Max(_endLeft.position.x, _endRight.position.x);

		if (body.position.x > distMin)
		{
			if (body.position.x < distMax)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// True when the body is left of both feet; isFallForward is the mirror case. A body between
	/// the feet makes both false.
	/// </summary>
	protected override bool isFallBackward()
	{
		if (body.position.x < _endLeft.position.x)
		{
			if (body.position.x < _endRight.position.x)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	protected override bool isFallForward()
	{
		if (body.position.x > _endLeft.position.x)
		{
			if (body.position.x > _endRight.position.x)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	#endregion
	#region Blink

	/// <summary>
	/// size is the target y-scale (0 closes the eye). With animateBack a second tween, delayed by
	/// speed, restores scale 1 and clears the flag on completion; otherwise the eye stays at size
	/// and the first tween clears the flag. Earlier tweens are killed first so two tweens never
	/// drive the scale at once.
	/// </summary>
	private void blinkEyeLeft(float size = 0, float speed = 0.1f, bool animateBack = true, bool overwrite = false)
	{
		if (_eyeLeft == null)
		{
			return;	
		}
		if (!overwrite)
		{
			if (_eyeLeftBlinking)
			{
				return;
			}
		}

		if (_tweenerEyeLeft1 != null)
		{	
			_tweenerEyeLeft1.Kill();
			_tweenerEyeLeft1 = null;
		}
		if (_tweenerEyeLeft2 != null)
		{	
			_tweenerEyeLeft2.Kill();
			_tweenerEyeLeft2 = null;
		}

		_eyeLeftBlinking = true;
		if (animateBack)
		{
			_tweenerEyeLeft1 = HOTween.To(_eyeLeft, speed, new TweenParms().Prop("localScale", new Vector3(1, size, 1)).Ease(EaseType.Linear));
			_tweenerEyeLeft2 = HOTween.To(_eyeLeft, speed, new TweenParms().Delay(speed).Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.Linear).OnComplete(leftEyeDone));
		}
		else
		{
			_tweenerEyeLeft1 = HOTween.To(_eyeLeft, speed, new TweenParms().Prop("localScale", new Vector3(1, size, 1)).Ease(EaseType.Linear).OnComplete(leftEyeDone));
		}
	}

	private void leftEyeDone()
	{
		_eyeLeftBlinking = false;
	}

	/// <summary>
	/// Mirror of blinkEyeLeft using the right eye's flag and tweeners.
	/// </summary>
	private void blinkEyeRight(float size = 0, float speed = 0.1f, bool animateBack = true, bool overwrite = false)
	{
		if (_eyeRight == null)
		{
			return;	
		}
		if (!overwrite)
		{
			if (_eyeRightBlinking)
			{
				return;	
			}
		}

		if (_tweenerEyeRight1 != null)
		{	
			_tweenerEyeRight1.Kill();
			_tweenerEyeRight1 = null;
		}
		if (_tweenerEyeRight2 != null)
		{	
			_tweenerEyeRight2.Kill();
			_tweenerEyeRight2 = null;
		}

		_eyeRightBlinking = true;
		if (animateBack)
		{
			_tweenerEyeRight1 = HOTween.To(_eyeRight, speed, new TweenParms().Prop("localScale", new Vector3(1, size, 1)).Ease(EaseType.Linear));
			_tweenerEyeRight2 = HOTween.To(_eyeRight, speed, new TweenParms().Delay(speed).Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.Linear).OnComplete(rightEyeDone));
		}
		else
		{
			_tweenerEyeRight1 = HOTween.To(_eyeRight, speed, new TweenParms().Prop("localScale", new Vector3(1, size, 1)).Ease(EaseType.Linear).OnComplete(rightEyeDone));
		}
	}

	private void rightEyeDone()
	{
		_eyeRightBlinking = false;
	}

	#endregion
	#region Death

	/// <summary>
	/// Creates five kinematic anchors with springs: three on the body (distance 2) tweened in 0.3 s
	/// to points above the legs' center, and two on the lower legs (distance 0) that pull the feet.
	/// </summary>
	protected override void startHighscore()
	{
		float frequency = 1;
		float damping = 30;
		float frequency2 = 2;
		float damping2 = 30;
		float speed = 0.3f;
		float offset = 0.3f;
		float yOffset = 4.5f;

		// Captured once before any tween, so every target stays fixed even as the feet move.
		float middle = getLegsCenter();

		GameObject goJointMid = new GameObject();
		GameObject goJointLeft = new GameObject();
		GameObject goJointRight = new GameObject();

		GameObject goJointLegLeft = new GameObject();
		GameObject goJointLegRight = new GameObject();

		Rigidbody2D rb;
		SpringJoint2D spr;

		rb = goJointMid.AddComponent<Rigidbody2D>();
		spr = goJointMid.AddComponent<SpringJoint2D>();
		spr.distance = 2;
		spr.dampingRatio = damping;
		spr.frequency = frequency;

		rb.isKinematic = true;
		goJointMid.transform.position = body.GetComponent<Rigidbody2D>().transform.position;
		goJointMid.transform.parent = body.GetComponent<Rigidbody2D>().transform.parent;
		spr.connectedBody = body.GetComponent<Rigidbody2D>();

		// The anchors sit at (middle, 2.5), (middle + 2, 3.5) and (middle - 2.5, 3.5), holding the
		// body about 2 units below them.
		HOTween.To(goJointMid.GetComponent<Rigidbody2D>().transform, speed, new TweenParms().Prop("position", new Vector3(middle, yOffset - 2, 0)).Delay(0f).Ease(EaseType.Linear));

		rb = goJointLeft.AddComponent<Rigidbody2D>();
		spr = goJointLeft.AddComponent<SpringJoint2D>();
		spr.distance = 2;
		spr.dampingRatio = damping;
		spr.frequency = frequency;

		rb.isKinematic = true;
		goJointLeft.transform.position = body.GetComponent<Rigidbody2D>().transform.position;
		goJointLeft.transform.parent = body.GetComponent<Rigidbody2D>().transform.parent;
		spr.connectedBody = body.GetComponent<Rigidbody2D>();

		HOTween.To(goJointLeft.GetComponent<Rigidbody2D>().transform, speed, new TweenParms().Prop("position", new Vector3(middle + 2, yOffset - 1, 0)).Delay(0f).Ease(EaseType.Linear));

		rb = goJointRight.AddComponent<Rigidbody2D>();
		spr = goJointRight.AddComponent<SpringJoint2D>();
		spr.distance = 2;
		spr.dampingRatio = damping;
		spr.frequency = frequency;

		rb.isKinematic = true;
		goJointRight.transform.position = body.GetComponent<Rigidbody2D>().transform.position;
		goJointRight.transform.parent = body.GetComponent<Rigidbody2D>().transform.parent;
		spr.connectedBody = body.GetComponent<Rigidbody2D>();

		HOTween.To(goJointRight.GetComponent<Rigidbody2D>().transform, speed, new TweenParms().Prop("position", new Vector3(middle - 2.5f, yOffset - 1, 0)).Delay(0f).Ease(EaseType.Linear));

		//phase 2

		//left leg
		rb = goJointLegLeft.AddComponent<Rigidbody2D>();
		Vector2 legLeftWorldPos = getGroundHitPos(_endLeft);
		spr = goJointLegLeft.AddComponent<SpringJoint2D>();
		spr.distance = 0;
		spr.dampingRatio = damping2;
		spr.frequency = frequency2;

		rb.isKinematic = true;
		goJointLegLeft.transform.position = _endLeft.transform.position;
		goJointLegLeft.transform.parent = _legLeft2.GetComponent<Rigidbody2D>().transform.parent;
		spr.connectedBody = _legLeft2.GetComponent<Rigidbody2D>();
		// end is a child of the lower leg, so its local position is the foot point in the leg's
		// own space and the spring pulls the foot itself.
		spr.connectedAnchor = _endLeft.localPosition;

		HOTween.To(goJointLegLeft.GetComponent<Rigidbody2D>().transform, speed * 0.5f, new TweenParms().Prop("position", new Vector3(legLeftWorldPos.x, legLeftWorldPos.y, 0)).Delay(0f).Ease(EaseType.Linear));
		// Delayed by half of speed so it begins after the first tween has dropped the foot to the
		// ground; the foot then slides to middle - 0.3 (the right foot to middle + 0.45).
		HOTween.To(goJointLegLeft.GetComponent<Rigidbody2D>().transform, speed * 0.5f, new TweenParms().Prop("position", new Vector3(middle - offset, legLeftWorldPos.y, 0)).Delay(speed * 0.5f).Ease(EaseType.Linear));

		//right leg
		rb = goJointLegRight.AddComponent<Rigidbody2D>();
		Vector2 legRightWorldPos = getGroundHitPos(_endRight); 
		spr = goJointLegRight.AddComponent<SpringJoint2D>();
		spr.distance = 0;
		spr.dampingRatio = damping2;
		spr.frequency = frequency2;

		rb.isKinematic = true;
		goJointLegRight.transform.position = _endRight.transform.position;
		goJointLegRight.transform.parent = _legRight2.GetComponent<Rigidbody2D>().transform.parent;
		spr.connectedBody = _legRight2.GetComponent<Rigidbody2D>();
		spr.connectedAnchor = _endRight.localPosition;

		HOTween.To(goJointLegRight.GetComponent<Rigidbody2D>().transform, speed * 0.5f, new TweenParms().Prop("position", new Vector3(legRightWorldPos.x, legRightWorldPos.y, 0)).Delay(0f).Ease(EaseType.Linear));
		// This last tween ends after 0.3 s in total and calls charRaised.
		HOTween.To(goJointLegRight.GetComponent<Rigidbody2D>().transform, speed * 0.5f, new TweenParms().Prop("position", new Vector3(middle + offset * 1.5f, legRightWorldPos.y, 0)).Delay(speed * 0.5f).Ease(EaseType.Linear).OnComplete(charRaised));
	}

	#endregion
}
