/*
 * A two-legged ragdoll walker built from rigidbody leg segments joined by hinges, driven by
 * overrides of Character. Start caches the scene transforms and joints that nearly every other
 * method reads, and the hinges stay pinned until the first nextLeg call restores their saved
 * limits. nextLeg and applyWalkForce alternate two legs through legCode, kicking and twisting
 * them, while getRatioBodyToFloor watches the body's height and can switch the horse to a limp
 * state that ends in die() two seconds later. baseUpdate keeps shadows under the body and feet and
 * plays footsteps, the blink methods tween eye scales with HOTween, and startHighscore lifts the
 * body with temporary spring anchors.
 */
using UnityEngine;
using Holoville.HOTween;

public class Horse : Character
{
	/// <summary>
	/// Leg one: upper segment, lower segment, its foot end, the lower segment's hinge, that hinge's
	/// limits as set in the scene, and the upper-segment graphic that follows the physics.
	/// </summary>
	private Transform _leg_1_1;
	private Transform _leg_1_2;
	private Transform _end_1;
	private HingeJoint2D _joint_1;
	private JointAngleLimits2D _joint_1_limits;
	private Transform _leg_1_1_graphics;

	/// <summary>
	/// The same set for leg two.
	/// </summary>
	private Transform _leg_2_1;
	private Transform _leg_2_2;
	private Transform _end_2;
	private HingeJoint2D _joint_2;
	private JointAngleLimits2D _joint_2_limits;
	private Transform _leg_2_1_graphics;

	/// <summary>
	/// Body ends serve as ground-height probes in getRatioBodyToFloor and as dirt spawn points in
	/// addDirt.
	/// </summary>
	private Transform _bodyEndLeft;
	private Transform _bodyEndRight;

	/// <summary>
	/// _makeLimp is only ever set to true here, never cleared; _limpTime counts limp seconds, and
	/// _limpDeath marks that die() has already been called.
	/// </summary>
	private bool _makeLimp;
	private float _limpTime;
	private bool _limpDeath;

	/// <summary>
	/// legCode wraps back to 0 on reaching this count.
	/// </summary>
	private int _numberOfLegs = 2;

	private Vector2 _shadowLegOffset = new Vector2(0, 0.05f);

	private Vector2 _shadowBodyOffset = new Vector2(0, 0.05f);

	private Transform _shadowBody;
	private Transform _head;

	private Transform _shadowLegLeft;
	private Transform _shadowLegRight;
	/// <summary>
	/// A foot re-arms its step sound (_playLeft/_playRight) once it rises high enough; the sound
	/// ids alternate 0, 1 to pick between two clips per foot.
	/// </summary>
	private bool _playLeft;
	private bool _playRight;
	private int _stepSoundIdLeft;
	private int _stepSoundIdRight;

	private Transform _eyeLeft;
	private Transform _eyeRight;
	/// <summary>
	/// While true, blinks without overwrite are ignored; the final tween's OnComplete clears them.
	/// </summary>
	private bool _eyeLeftBlinking;
	private bool _eyeRightBlinking;

	private Tweener _tweenerEyeLeft1;
	private Tweener _tweenerEyeLeft2;
	private Tweener _tweenerEyeRight1;
	private Tweener _tweenerEyeRight2;

	/// <summary>
	/// Latched once set, so the scared-eyes check runs once per instance.
	/// </summary>
	private bool _scaredEyesFired;

	/// <summary>
	/// Starts at float.MaxValue so the first beforeWalking blinks at once; after that it counts
	/// seconds since the last idle blink.
	/// </summary>
	private float _startBlink = float.MaxValue;
    public override void Start()
    {
		base.Start();

		savedItTreshold = 0.5f;
		savedItStillTime = 1f;

		setBody(cachedTransform.Find("char-body"));

		_head = body.Find("head");
		softBody = _head.Find("base").GetComponent<MeshDistort>();
		cachedTransformSpeechBubble = _head.Find("front-of-mouth");

		_eyeLeft = _head.Find("eye-left");
		_eyeRight = _head.Find("eye-right");

		_shadowBody = cachedTransform.Find("char-shadow-body");
		_shadowLegRight = cachedTransform.Find("shadow-leg-1");
		_shadowLegLeft = cachedTransform.Find("shadow-leg-2");

		_leg_1_1 = cachedTransform.Find("leg-1-1");
		_leg_1_2 = cachedTransform.Find("leg-1-2");
		_end_1 = _leg_1_2.Find("end");
		_joint_1 = _leg_1_2.GetComponent<HingeJoint2D>();
		_leg_1_1_graphics = cachedTransform.Find("leg-1-1-graphic");
		// Saves the scene limits before setStartJointLimits overwrites them, so nextLeg can put
		// them back.
		_joint_1_limits = _joint_1.limits;

		_leg_2_1 = cachedTransform.Find("leg-2-1");
		_leg_2_2 = cachedTransform.Find("leg-2-2");
		_end_2 = _leg_2_2.Find("end");
		_joint_2 = _leg_2_2.GetComponent<HingeJoint2D>();
		_leg_2_1_graphics = cachedTransform.Find("leg-2-1-graphic");
		_joint_2_limits = _joint_2.limits;

		_bodyEndLeft = body.Find("left");
		_bodyEndRight = body.Find("right");

		doneInitiating();
	}

	protected override void setStartJointLimits()
	{
		// Pins both hinges at exactly 2 degrees, keeping the legs rigid until nextLeg sees legCode
		// -1 and restores the saved limits.
		_joint_1.limits = new JointAngleLimits2D()
		{
			min = 2f,
			max = 2f,
		};

		_joint_2.limits = new JointAngleLimits2D()
		{
			min = 2f,
			max = 2f,
		};
	}

	protected override void beforeWalking()
	{
		_startBlink += Time.deltaTime;

		// A new threshold between 2 and 10 s is drawn every frame, so the gap between idle blinks
		// varies.
		if(_startBlink > Random.Range(2f, 10f))
		{
			_startBlink = 0;
			blinkEyeLeft(0f, 0.1f, true, false);
			blinkEyeRight(0f, 0.1f, true, false);
		}

		balanceCorrection();
	}

    protected override void nextLeg()
    {
		// legCode -1 marks the first step: restore the real hinge limits before walking starts.
		if(legCode == -1)
		{
			_joint_1.limits = _joint_1_limits;
			_joint_2.limits = _joint_2_limits;
		}

		// Alternates 0, 1, 0, ..., so from -1 the first step is leg one. The counter still
		// advances while limp, but no kick is applied.
		legCode++;
		if(legCode >= _numberOfLegs)
		{
			legCode = 0;
		}

		if(_makeLimp)
		{
			return;
		}

		// A leg is kicked up only when its foot is within 0.1 of the ground. Leg two's lift grows
		// with how far its foot trails behind its upper segment: hip x 3 and foot x 2 give an
		// impulse of 21. It also shoves the body forward by 3 and gives leg one a small lift.
		if(legCode == 0)
		{
			if(getDistanceToGround(_end_1) < 0.1f)
			{
				_leg_1_1.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 20), ForceMode2D.Impulse);
			}
		}
		else
		{
			if(getDistanceToGround(_end_2) < 0.1f)
			{
				float ratio = Mathf.Max(0, _leg_2_1.position.x - _end_2.position.x);
				_leg_2_1.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 20f + ratio * 1f), ForceMode2D.Impulse);

				body.GetComponent<Rigidbody2D>().AddForce(new Vector2(3, 0), ForceMode2D.Impulse);
				_leg_1_1.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 3), ForceMode2D.Impulse);
			}
		}
	}

	/// <summary>
	/// Same wrap as nextLeg, but without changing legCode.
	/// </summary>
	private int getNextLegId()
	{
		int id = legCode + 1;
		if(id >= _numberOfLegs)
		{
			id = 0;
		}

		return id;
	}

	/// <summary>
	/// The ratio is the smallest of the body-centre and the two body-end heights divided by
	/// charStartDistanceY; for example 1.5 over 3 gives 0.5. As a side effect, until limp, it tests
	/// four collapse poses in order and the first match sets _makeLimp.
	/// </summary>
	protected override float getRatioBodyToFloor()
	{
		Vector2 groundLeft = getGroundHitPos(_bodyEndLeft);
		Vector2 groundRight = getGroundHitPos(_bodyEndRight);
		float bodyDist = getBodyDist();
		float heightLeft = Mathf.Abs(groundLeft.y - _bodyEndLeft.position.y);
		float heightRight = Mathf.Abs(groundRight.y - _bodyEndRight.position.y);
		float ratio = (1f / charStartDistanceY) * Mathf.Min(new float[] { bodyDist, heightLeft, heightRight });

		if(!_makeLimp)
		{
			// Left end high, right end low, and leg one's foot past the right end: release leg
			// one's distance joint, free hinge two and push the body back.
			if(heightLeft > 3f && heightRight < 2f && _end_1.position.x > _bodyEndRight.position.x)
			{
				_makeLimp = true;
				_leg_1_2.GetComponent<DistanceJoint2D>().enabled = false;
				_joint_2.useLimits = false;
				body.GetComponent<Rigidbody2D>().AddForce(new Vector2(-300, 0));
			}
			else if(heightRight > 3f && heightLeft < 2f && _end_2.position.x < _bodyEndLeft.position.x - 1f)
			{
				// Mirror pose: right end high, left end low, and leg two's foot more than 1 behind
				// the left end; releases leg one's distance joint and pushes the body forward and
				// down.
				_makeLimp = true;
				_leg_1_2.GetComponent<DistanceJoint2D>().enabled = false;
				body.GetComponent<Rigidbody2D>().AddForce(new Vector2(500, -200));
			}
			else if(heightLeft < 1f && heightRight > 2.5f && _end_1.position.x > _bodyEndRight.position.x - 1f)
			{
				// Left end near the ground while the right end is above 2.5 and leg one's foot is
				// near the right end: only leg one's distance joint is released.
				_makeLimp = true;
				_leg_1_2.GetComponent<DistanceJoint2D>().enabled = false;
			}
			else if(bodyDist < 1f || heightLeft < 1f || heightRight < 1f)
			{
				// Any height under 1 counts as collapsed, with no extra forces.
				_makeLimp = true;
			}
		}

		return ratio;
	}

	private float getBodyDist()
	{
		Vector2 ground = getGroundHitPos(body);
		float height = Mathf.Abs(ground.y - body.position.y);
		return height;
	}

	protected override void applyWalkForce()
	{
		// rotation.z is a quaternion component, so beyond ±0.5 the body is tilted more than about
		// 60 degrees; its spin is replaced by at most 0.7 degrees per second, almost stopping it.
		if(body.transform.rotation.z < -0.5f)
		{
			body.GetComponent<Rigidbody2D>().angularVelocity = body.transform.rotation.z * 0.7f;
		} else if (body.transform.rotation.z > 0.5f)
		{
			body.GetComponent<Rigidbody2D>().angularVelocity = body.transform.rotation.z * 0.7f;
		}

		// Limp skips all walking torque; after more than 2 s limp, die() runs exactly once,
		// guarded by _limpDeath.
		if(_makeLimp)
		{
			if(!_limpDeath)
			{
				_limpTime += Time.deltaTime;
				if(_limpTime > 2f)
				{
					_limpDeath = true;
					die();
				}
			}
			return;
		}

		// The active leg gets forward torque of speed plus 1100 per unit its foot trails behind
		// its upper segment (0.1 behind adds 110); the other leg gets -2 × speed. Both are scaled
		// by deltaTime.
		float appendSpeed = 1100f;
		if (legCode == 0)
		{
			float ratio = Mathf.Max(0, _leg_1_1.position.x - _end_1.position.x);
			_leg_1_1.GetComponent<Rigidbody2D>().AddTorque((speed + (ratio * appendSpeed)) * 1 * Time.deltaTime);
			_leg_2_1.GetComponent<Rigidbody2D>().AddTorque(speed * -2 * Time.deltaTime);
		} else {
			float ratio = Mathf.Max(0, _leg_2_1.position.x - _end_2.position.x);
			_leg_2_1.GetComponent<Rigidbody2D>().AddTorque((speed + (ratio * appendSpeed)) * 1 * Time.deltaTime);
			_leg_1_1.GetComponent<Rigidbody2D>().AddTorque(speed * -2 * Time.deltaTime);
		}
	}

	protected override void updateHeadRotation(float ratio)
	{
	}

	protected override void updateLegParts()
	{
		// Graphics are placed on the physics upper segments each time, then each is turned toward
		// its lower segment via lookAt2D.
		_leg_1_1_graphics.position = _leg_1_1.position;
		_leg_2_1_graphics.position = _leg_2_1.position;

		lookAt2D(_leg_1_1_graphics, _leg_1_2, 0.5f);
		lookAt2D(_leg_2_1_graphics, _leg_2_2, 0.5f);
	}

	protected override void playFallSound(float volume)
	{
		// Once the limp death has happened, fall sounds are muted.
		if(_limpDeath)
		{
			return;
		}
		base.playFallSound(volume);
	}

	public override float getCharacterDistance()
	{
		// Rightmost x among the right body end and both feet.
		float distance = Mathf.Max(new float[] { _bodyEndRight.position.x, _end_2.position.x, _end_1.position.x });

		return distance;
	}

    public override Transform getBody()
    {
		return body;
    }

	public override Vector3 getHeadPosition()
	{
		// Returns the origin until Start has cached the head.
		if(_head == null)
		{
			return Vector3.zero;
		}
		return _head.position;
	}

	protected override void baseUpdate()
	{
		// cached ground position
		Vector2 ground = getGroundHitPos(body);

		/////////////////////////////
		// Body Shadow
		/////////////////////////////
		_shadowBody.localPosition = ground - charOffsetPos + _shadowBodyOffset;

		// The body's height above its ground point drives the shadow scale and the scared-eyes
		// check.
		float height = Mathf.Abs(ground.y - body.position.y);
		scaleShadow(_shadowBody, 0.6f, 1f, height, 0f);

		// scared eyes
		if(!_scaredEyesFired && height < 3f)
		{
			// Latched on the first frame the body comes within 3 of the ground. The widened-eye
			// blink (scale 3.5) happens only if its vertical speed exceeds 4 at that moment.
			_scaredEyesFired = true;
			if(Mathf.Abs(body.GetComponent<Rigidbody2D>().velocity.y) > 4f)
			{
				blinkEyeLeft(3.5f, 0.15f, true, true);
				blinkEyeRight(3.5f, 0.15f, true, true);
			}
		}

		/////////////////////////////
		// Leg Shadow Left
		/////////////////////////////
		float padding = 0.1f;
		// A step sound plays when a foot drops below 0.1 and re-arms only after it rises above
		// 0.17, so small jitter between the two cannot retrigger it.
		float padding2 = 0.17f;

		// Leg two's foot drives the left shadow and left footsteps; leg one's foot drives the
		// right ones.
		ground = getGroundHitPos(_end_2);
		_shadowLegLeft.localPosition = ground - charOffsetPos + _shadowLegOffset;

		height = Mathf.Abs(ground.y - _end_2.position.y);

		scaleShadow(_shadowLegLeft, 0.15f, 1f, height, -1.5f);

		if(!hasDied)
		{
			if(height < padding)
			{
				if(_playLeft)
				{
					if(_stepSoundIdLeft == 0)
					{
						cachedSoundEffects.play(cachedSoundEffects.step2, -1f, true);
					}
					else if(_stepSoundIdLeft == 1)
					{
						cachedSoundEffects.play(cachedSoundEffects.step4, -1f, true);
					}
					// Each step has a 10% chance of a blink, which is skipped if that eye is
					// already blinking.
					if(Random.value < 0.1f)
					{
						blinkEyeLeft(0, 0.1f, true, false);
					}
					_playLeft = false;
					_stepSoundIdLeft++;
					if(_stepSoundIdLeft >= 2) _stepSoundIdLeft = 0;
				}
			}
			else if (height > padding2)
			{
				_playLeft = true;
			}
		}

		/////////////////////////////
		// Leg Shadow Right
		/////////////////////////////
		ground = getGroundHitPos(_end_1);
		// The right side repeats the left logic with clips step1 and step3.
		_shadowLegRight.localPosition = ground - charOffsetPos + _shadowLegOffset;

		height = Mathf.Abs(ground.y - _end_1.position.y);
		scaleShadow(_shadowLegRight, 0.15f, 1f, height, -1f);

		if(!hasDied)
		{
			if(height < padding)
			{
				if(_playRight)
				{
					if(_stepSoundIdRight == 0)
					{
						cachedSoundEffects.play(cachedSoundEffects.step1, -1f, true);
					}
					else if(_stepSoundIdRight == 1)
					{
						cachedSoundEffects.play(cachedSoundEffects.step3, -1f, true);
					}
					if(Random.value < 0.1f)
					{
						blinkEyeRight(0f, 0.1f, true, false);
					}
					_playRight = false;
					_stepSoundIdRight++;
					if(_stepSoundIdRight >= 2) _stepSoundIdRight = 0;
				}
			}
			else if (height > padding2)
			{
				_playRight = true;
			}
		}
	}

	public override Vector3 getHeadPostition()
	{
		if(_head == null)
		{
			return Vector3.zero;
		}
		return _head.position;
	}

	protected override void addDirt()
	{
		// The integer Random.Range excludes its upper bound, so 5 to 9 particles. Normally all of
		// them spray from the right end along fallForce, plus 30% of them, rounded (9 gives 3),
		// from the left end with x reversed and scaled by 0.6. After a limp death they all come
		// from the left end, with x between -3 and 0 and no vertical push.
		int amount = Random.Range(5, 10);

		DirtManager dirtManager = DirtManager.script;

		if(_limpDeath == false)
		{
			dirtManager.addDirt(new Vector2(fallForce.x * 1f, fallForce.y),
				_bodyEndRight.position + new Vector3(0, 0.1f, 0),
				amount);
			dirtManager.addDirt(new Vector3(fallForce.x * -0.6f, fallForce.y, fallForce.z),
				_bodyEndLeft.position + new Vector3(0, 0.1f, 0),
				Mathf.RoundToInt(amount * 0.3f));

		} else {
			dirtManager.addDirt(new Vector3(Random.Range(-0f, -3f), 0, fallForce.z),
				_bodyEndLeft.position + new Vector3(0, 0.1f, 0),
				Mathf.RoundToInt(amount * 1f));
		}

	}

	protected override void onGroundHit()
	{
		base.onGroundHit();

		// Overwrite forces a blink even mid-blink. The eyes then shift by fallForce.x × 0.005
		// (fallForce.x of 20 gives 0.1) and slide back over 0.1 s; the return target is captured
		// now, before the shift.
		blinkEyeLeft(0f, 0.1f, true, true);
		blinkEyeRight(0f, 0.1f, true, true);

		float speed = 0.1f;

		Vector3 dir = new Vector3(fallForce.x * 0.005f, 0, 0);
		HOTween.To(_eyeLeft, speed, new TweenParms().Prop("localPosition", _eyeLeft.localPosition + dir).Ease(EaseType.Linear));
		HOTween.To(_eyeLeft, speed, new TweenParms().Delay(speed).Prop("localPosition", _eyeLeft.localPosition).Ease(EaseType.Linear));

		HOTween.To(_eyeRight, speed, new TweenParms().Prop("localPosition", _eyeRight.localPosition + dir).Ease(EaseType.Linear));
		HOTween.To(_eyeRight, speed, new TweenParms().Delay(speed).Prop("localPosition", _eyeRight.localPosition).Ease(EaseType.Linear));

		// prevent more dirt when already resting
		fallForce.y = 1f;
	}

	/// <summary>
	/// Pushes the body toward the midpoint of the feet with force (body.x − centre) × amount; at
	/// the default -30, a body 0.5 right of centre gets -15. Skipped after death unless force is
	/// true.
	/// </summary>
	private void balanceCorrection(float amount = -30f, bool force = false)
	{
		if(hasDied && !force)
		{
			return;
		}

		if(body == null)
		{
			return;
		}

		body.GetComponent<Rigidbody2D>().AddForce(new Vector2(getBalanceDeltaX() * amount, 0));
	}

	private float getBalanceDeltaX()
	{
		return body.position.x - getLegsCenter();
	}

	protected override float getLegsCenter()
	{
		float minX = Mathf.Min(_end_2.position.x, _end_1.position.x);
		float maxX = Mathf.Max(_end_2.position.x, _end_1.position.x);

		// centered between both legs
		return minX + (maxX - minX) * 0.5f;
	}

	/// <summary>
	/// True only when the body's x lies strictly between the two feet.
	/// </summary>
	protected override bool isSplit()
	{
		float minX = Mathf.Min(_end_2.position.x, _end_1.position.x);
		float maxX = Mathf.Max(_end_2.position.x, _end_1.position.x);

		if(body.position.x > minX)
		{
			if(body.position.x < maxX)
			{
				return true;
			}
		}

		return false;
	}

	protected override bool isFallBackward()
	{
		// Backward means the body is left of both feet; isFallForward is the mirror, right of
		// both.
		if(body.position.x < _end_2.position.x)
		{
			if(body.position.x < _end_1.position.x)
			{
				return true;
			}
		}

		return false;
	}

	protected override bool isFallForward()
	{
		if(body.position.x > _end_2.position.x)
		{
			if(body.position.x > _end_1.position.x)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// size is the target y scale: 0 closes the eye, 3.5 widens it. Without overwrite, a running
	/// blink wins. Otherwise old tweens are killed so they don't fight. With animateBack, a second
	/// tween delayed by speed restores scale 1; without it, the eye stays at size. Either way, only
	/// the last tween clears the flag.
	/// </summary>
	private void blinkEyeLeft(float size = 0f, float speed = 0.1f, bool animateBack = true, bool overwrite = false)
	{
		if(_eyeLeft == null)
		{
			return;
		}

		if(!overwrite && _eyeLeftBlinking)
		{
			return;
		}

		if(_tweenerEyeLeft1 != null)
		{
			_tweenerEyeLeft1.Kill();
			_tweenerEyeLeft1 = default(Tweener);
		}

		if(_tweenerEyeLeft2 != null)
		{
			_tweenerEyeLeft2.Kill();
			_tweenerEyeLeft2 = default(Tweener);
		}

		_eyeLeftBlinking = true;

		if(animateBack)
		{
			_tweenerEyeLeft1 = HOTween.To(_eyeLeft, speed, new TweenParms().Prop("localScale", new Vector3(1f, size, 1f)).Ease(EaseType.Linear));
			_tweenerEyeLeft2 = HOTween.To(_eyeLeft, speed, new TweenParms().Delay(speed).Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.Linear).OnComplete(leftEyeDone));
		} else{
			_tweenerEyeLeft1 = HOTween.To(_eyeLeft, speed, new TweenParms().Prop("localScale", new Vector3(1f, size, 1f)).Ease(EaseType.Linear).OnComplete(leftEyeDone));
		}
	}

	private void leftEyeDone()
	{
		_eyeLeftBlinking = false;
	}

	private void blinkEyeRight(float size = 0f, float speed = 0.1f, bool animateBack = true, bool overwrite = false)
	{
		// Mirrors blinkEyeLeft for the right eye.
		if(_eyeRight == null)
		{
			return;
		}

		if(!overwrite && _eyeRightBlinking)
		{
			return;
		}

		if(_tweenerEyeRight1 != null)
		{
			_tweenerEyeRight1.Kill();
			_tweenerEyeRight1 = default(Tweener);
		}

		if(_tweenerEyeRight2 != null)
		{
			_tweenerEyeRight2.Kill();
			_tweenerEyeRight2 = default(Tweener);
		}

		_eyeRightBlinking = true;

		if(animateBack)
		{
			_tweenerEyeRight1 = HOTween.To(_eyeRight, speed, new TweenParms().Prop("localScale", new Vector3(1f, size, 1f)).Ease(EaseType.Linear));
			_tweenerEyeRight2 = HOTween.To(_eyeRight, speed, new TweenParms().Delay(speed).Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.Linear).OnComplete(rightEyeDone));
		} else{
			_tweenerEyeRight1 = HOTween.To(_eyeRight, speed, new TweenParms().Prop("localScale", new Vector3(1f, size, 1f)).Ease(EaseType.Linear).OnComplete(rightEyeDone));
		}
	}

	private void rightEyeDone()
	{
		_eyeRightBlinking = false;
	}

	// ########################################
	// workspace startHighscore
	// ########################################
	protected override void startHighscore()
	{
		// Frees the legs from the walk pose, then builds five kinematic spring anchors parented
		// beside the body. The three body anchors (distance 2) tween up over 0.3 s to points
		// around the feet's centre, lifting the body. The two foot anchors (distance 0, anchored
		// at each foot end) first move to the ground under their foot, then spread out. The last
		// tween calls charRaised.
		_leg_1_2.GetComponent<DistanceJoint2D>().enabled = false;

		_joint_1.useLimits = true;
		_joint_2.useLimits = true;

		// spring
		float spring_frequency = 1f;
		float spring_damping = 30f;
		float spring_frequency2 = 2f;
		float spring_damping2 = 30f;

		float spring_duration = 0.3f;
		float spring_offset = 2;
		float spring_yOffset = 4.5f;

		// Captured once before anything moves. With centerX 0, the body anchors go to (0, 2.5),
		// (2, 3.5) and (-2.5, 3.5), and the feet end at x -2 and 3.
		float centerX = getLegsCenter();

		// chestfin 1
		GameObject go1 = new GameObject();
		Rigidbody2D rb = go1.AddComponent<Rigidbody2D>();
		SpringJoint2D sj = go1.AddComponent<SpringJoint2D>();
		sj.distance = 2;
		sj.dampingRatio = spring_damping;
		sj.frequency = spring_frequency;
		rb.isKinematic = true;
		go1.transform.position = body.GetComponent<Rigidbody2D>().transform.position;
		go1.transform.parent = body.GetComponent<Rigidbody2D>().transform.parent;
		sj.connectedBody = body.GetComponent<Rigidbody2D>();
		HOTween.To(go1.GetComponent<Rigidbody2D>().transform,spring_duration,
			new TweenParms().Prop("position",
				new Vector3(centerX, spring_yOffset - 2f, 0f)).Delay(0f).
			Ease(EaseType.Linear));


		// chestfin 2
		GameObject go2 = new GameObject();
		rb = go2.AddComponent<Rigidbody2D>();
		sj = go2.AddComponent<SpringJoint2D>();
		sj.distance = 2;
		sj.dampingRatio = spring_damping;
		sj.frequency = spring_frequency;
		rb.isKinematic = true;
		go2.transform.position = body.GetComponent<Rigidbody2D>().transform.position;
		go2.transform.parent = body.GetComponent<Rigidbody2D>().transform.parent;
		sj.connectedBody = body.GetComponent<Rigidbody2D>();
		HOTween.To(go2.GetComponent<Rigidbody2D>().transform,spring_duration,
			new TweenParms().Prop("position",
				new Vector3(centerX + 2f, spring_yOffset - 1f, 0f)).Delay(0f).
			Ease(EaseType.Linear));

		// chestfin 3
		GameObject go3 = new GameObject();
		rb = go3.AddComponent<Rigidbody2D>();
		sj = go3.AddComponent<SpringJoint2D>();
		sj.distance = 2;
		sj.dampingRatio = spring_damping;
		sj.frequency = spring_frequency;
		rb.isKinematic = true;
		go3.transform.position = body.GetComponent<Rigidbody2D>().transform.position;
		go3.transform.parent = body.GetComponent<Rigidbody2D>().transform.parent;
		sj.connectedBody = body.GetComponent<Rigidbody2D>();
		HOTween.To(go3.GetComponent<Rigidbody2D>().transform,spring_duration,
			new TweenParms().Prop("position",
				new Vector3(centerX - 2.5f, spring_yOffset - 1f, 0f)).Delay(0f).
			Ease(EaseType.Linear));

		// backFin1
		GameObject go4 = new GameObject();
		// Each foot anchor spends 0.15 s reaching the ground under its foot, then a delayed 0.15 s
		// tween slides it sideways at that height.
		Vector2 pos = getGroundHitPos(_end_2);
		rb = go4.AddComponent<Rigidbody2D>();
		SpringJoint2D sj2 = go4.AddComponent<SpringJoint2D>();
		sj2.distance = 0;
		sj2.dampingRatio = spring_damping2;
		sj2.frequency = spring_frequency2;
		rb.isKinematic = true;
		go4.transform.position = _end_2.transform.position;
		go4.transform.parent = _leg_2_2.GetComponent<Rigidbody2D>().transform.parent;
		sj2.connectedBody = _leg_2_2.GetComponent<Rigidbody2D>();
		sj2.connectedAnchor = _end_2.localPosition;
		HOTween.To(go4.GetComponent<Rigidbody2D>().transform,spring_duration * 0.5f,
			new TweenParms().Prop("position",
				new Vector3(pos.x, pos.y, 0f)).Delay(0f).
			Ease(EaseType.Linear));
		HOTween.To(go4.GetComponent<Rigidbody2D>().transform,spring_duration * 0.5f,
			new TweenParms().Prop("position",
				new Vector3(centerX - spring_offset, pos.y, 0f)).Delay(spring_duration * 0.5f).
			Ease(EaseType.Linear));

		// backFin2
		GameObject go5 = new GameObject();
		pos = getGroundHitPos(_end_1);
		rb = go5.AddComponent<Rigidbody2D>();
		SpringJoint2D sj3 = go5.AddComponent<SpringJoint2D>();
		sj3.distance = 0;
		sj3.dampingRatio = spring_damping2;
		sj3.frequency = spring_frequency2;
		rb.isKinematic = true;
		go5.transform.position = _end_1.transform.position;
		go5.transform.parent = _leg_1_2.GetComponent<Rigidbody2D>().transform.parent;
		sj3.connectedBody = _leg_1_2.GetComponent<Rigidbody2D>();
		sj3.connectedAnchor = _end_1.localPosition;
		HOTween.To(go5.GetComponent<Rigidbody2D>().transform,spring_duration * 0.5f,
			new TweenParms().Prop("position",
				new Vector3(pos.x, pos.y, 0f)).Delay(0f).
			Ease(EaseType.Linear));
		HOTween.To(go5.GetComponent<Rigidbody2D>().transform,spring_duration * 0.5f,
			new TweenParms().Prop("position",
				new Vector3(centerX + spring_offset * 1.5f, pos.y, 0f)).Delay(spring_duration * 0.5f).
			OnComplete(charRaised).
			Ease(EaseType.Linear));
	}
}
