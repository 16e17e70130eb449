/*
 * Base class for a character's run. Start registers the instance and subscribes to MainUI taps and
 * restart requests. A subclass calls setBody and then doneInitiating, which records the starting
 * distance and height and puts the UI into full mode. The first tap starts walking and every tap
 * advances a leg. While walking, each frame applies force and dies once the body's height ratio
 * drops below 0.4. After death, updateFall plays ground-hit effects, and endRun submits the
 * distance once the body lies still.
 */
using UnityEngine;

public abstract class Character : MonoBehaviour
{
	public static Character script = null;

	public Transform body;

	[SerializeField]
	protected float speed = 1000f;

	protected Transform cachedTransform;
	protected Transform cachedTransformSpeechBubble;
	protected MeshDistort softBody;
	protected SoundEffects cachedSoundEffects;
	protected int legCode = -1;
	protected Vector3 fallForce;
	protected Vector2 charOffsetPos;
	protected float charStartDistanceY;
	protected float savedItTreshold = 0.6f;
	protected float savedItStillTime = 1f;
	protected bool hasDied;

	/// <summary>
	/// Height ratio below which walk calls die.
	/// </summary>
	private float _dieTreshold = 0.4f;
	private const float _minFallSpeed = 1f;
	private const float _fallSoundSpeed = 10f;
	private const float _shadowReactDist = 10f;
	private const float _restSpeed = 0.05f;
	private const float _restTime = 0.5f;

	private Rigidbody2D _bodyRigidbody;
	private float _charStartDistanceX;
	private bool _isWalking;
	private bool _runEnded;
	private bool _savedItDone;
	/// <summary>
	/// -1 means not started; otherwise it counts seconds since the first dip below savedItTreshold.
	/// </summary>
	private float _savedItTime = -1f;
	/// <summary>
	/// Seconds the fallen body has moved slower than _restSpeed, reset by any faster frame.
	/// </summary>
	private float _stillTime;

	public virtual void Start()
	{
		script = this;
		cachedTransform = transform;
		cachedSoundEffects = SoundEffects.script;

		AchievementCalculator.setLevel(Application.loadedLevelName);
		ManagerTransition.script.setLastUsedChar(Application.loadedLevelName);

		MainUI.script.onGameTap += onGameTap;
		MainUI.script.onRequestRestart += onRequestRestart;
	}

	public void OnDestroy()
	{
		MainUI.script.onGameTap -= onGameTap;
		MainUI.script.onRequestRestart -= onRequestRestart;
	}

	/// <summary>
	/// Subclass hooks run every frame. Walking starts after the first tap and stops once hasDied is
	/// set, after which only the fall logic runs.
	/// </summary>
	public void Update()
	{
		baseUpdate();
		updateLegParts();

		if (hasDied)
		{
			updateFall();
		}
		else if (_isWalking)
		{
			walk();
		}
	}

	/// <summary>
	/// Must run before the first fall update, since updateFall reads the cached rigidbody.
	/// </summary>
	protected void setBody(Transform newBody)
	{
		body = newBody;
		_bodyRigidbody = body.GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// Captures the references later distances and ratios are measured against, so it needs body
	/// set through setBody first.
	/// </summary>
	protected void doneInitiating()
	{
		_charStartDistanceX = getCharacterDistance();
		charStartDistanceY = getDistanceToGround(body);
		charOffsetPos = cachedTransform.position;
		setStartJointLimits();

		MainUI.script.setMode(MainUI.script.modeFull);
		GameStates.levelCharacterReady();
	}

	/// <summary>
	/// Ignored after death. The first tap also raises the first-step event, switches the UI to
	/// in-game mode and starts recording. Every tap, the first included, calls nextLeg.
	/// </summary>
	private void onGameTap()
	{
		if (hasDied)
		{
			return;
		}

		if (!_isWalking)
		{
			_isWalking = true;
			GameStates.levelFirstStep();
			MainUI.script.setMode(MainUI.script.modeInGame);
			EveryplaySetup.script.startRecording();
		}

		nextLeg();
	}

	private void walk()
	{
		beforeWalking();
		applyWalkForce();

		// Current height above ground divided by starting height: a body that started 2 up and is
		// now 0.7 up gives 0.35, which is below 0.4, so it dies.
		float ratio = getRatioBodyToFloor();
		updateHeadRotation(ratio);
		AchievementCalculator.getInstance().submitDistanceRealTime(getCurrDistance());

		if (ratio < _dieTreshold)
		{
			die();
		}
		else if (!hasDied)
		{
			checkSavedIt(ratio);
		}
	}

	/// <summary>
	/// The timer starts the first time the ratio dips under savedItTreshold (0.6 by default). It
	/// only advances while walking, so a character still alive savedItStillTime later has saved-it
	/// submitted once.
	/// </summary>
	private void checkSavedIt(float ratio)
	{
		if (_savedItDone)
		{
			return;
		}

		if (_savedItTime < 0f)
		{
			if (ratio < savedItTreshold)
			{
				_savedItTime = 0f;
			}
			return;
		}

		_savedItTime += Time.deltaTime;
		if (_savedItTime >= savedItStillTime)
		{
			_savedItDone = true;
			AchievementCalculator.getInstance().submitSavedIt();
		}
	}

	/// <summary>
	/// The guard means results are submitted only once. Split is checked first, then forward and
	/// backward falls, and nothing is reported when none matches.
	/// </summary>
	protected void die()
	{
		if (hasDied)
		{
			return;
		}

		hasDied = true;

		AchievementCalculatorAbstract calculator = AchievementCalculator.getInstance();
		if (isSplit())
		{
			calculator.submitSplit();
		}
		else if (isFallForward())
		{
			calculator.submitFallForward();
		}
		else if (isFallBackward())
		{
			calculator.submitFallBackward();
		}
	}

	/// <summary>
	/// While falling faster than 1 unit/s, it stores the velocity with y made positive as
	/// fallForce. On slower frames where that stored y is above 1, onGroundHit runs with it.
	/// </summary>
	private void updateFall()
	{
		Vector2 velocity = _bodyRigidbody.velocity;
		if (velocity.y < -_minFallSpeed)
		{
			fallForce = new Vector3(velocity.x, -velocity.y, 0f);
		}
		else if (fallForce.y > _minFallSpeed)
		{
			onGroundHit();
		}

		// Stillness is the sum of absolute linear and angular speed. Under 0.05 the timer grows,
		// and 0.5 s of it counts as lying still.
		if (Mathf.Abs(velocity.x) + Mathf.Abs(velocity.y) + Mathf.Abs(_bodyRigidbody.angularVelocity) < _restSpeed)
		{
			_stillTime += Time.deltaTime;
		}
		else
		{
			_stillTime = 0f;
		}

		if (!_runEnded && getIsLyingStill())
		{
			endRun();
		}
	}

	private void endRun()
	{
		_runEnded = true;
		AchievementCalculator.getInstance().submitDistance(getCurrDistance());
		Score.script.dead();
		MainUI.script.setMode(MainUI.script.modeInGameEnd);
		EveryplaySetup.script.setMetaData(Score.script.getScoreAsString());
	}

	/// <summary>
	/// A blocked restart only plays a refusal click. Otherwise a dead body's run ends normally
	/// first, and a run still in progress is submitted with the extra true flag before the level
	/// reloads.
	/// </summary>
	private void onRequestRestart()
	{
		if (!Score.script.allowRestart())
		{
			cachedSoundEffects.play(cachedSoundEffects.clickNo);
			return;
		}

		if (hasDied && !_runEnded)
		{
			endRun();
		}

		Score.script.restart();

		if (!_runEnded)
		{
			_runEnded = true;
			AchievementCalculator.getInstance().submitDistance(getCurrDistance(), true);
		}

		ManagerTransition.script.loadNewLevel(Application.loadedLevelName);
	}

	protected virtual void onGroundHit()
	{
		// Volume scales with impact speed up to 10: a fallForce.y of 4 plays at 0.4, and anything
		// 10 or faster plays at full volume.
		playFallSound(Mathf.Min(1f, fallForce.y / _fallSoundSpeed));
		addDirt();
	}

	protected virtual void playFallSound(float volume)
	{
		cachedSoundEffects.play(cachedSoundEffects.fall1, volume, true);
	}

	protected virtual void addDirt()
	{
		// The integer Random.Range excludes its maximum, so this adds 5 to 9 dirt pieces.
		DirtManager.script.addDirt(fallForce, body.position, Random.Range(5, 10));
	}

	protected virtual float getRatioBodyToFloor()
	{
		return getDistanceToGround(body) / charStartDistanceY;
	}

	public void highscoreEffect()
	{
		startHighscore();
	}

	protected void charRaised()
	{
		cachedSoundEffects.play(cachedSoundEffects.jungleSounds2, -1f, true);
	}

	public float getCurrDistance()
	{
		// Distance moved since doneInitiating, in the subclass's distance units.
		return getCharacterDistance() - _charStartDistanceX;
	}

	public float getCharacterStartDistanceX()
	{
		return _charStartDistanceX;
	}

	public bool getIsLyingStill()
	{
		// True only after death, and then once the run has ended, the rigidbody sleeps, or the
		// still timer reaches 0.5 s.
		return hasDied && (_runEnded || _bodyRigidbody.IsSleeping() || _stillTime >= _restTime);
	}

	public bool getHasDied()
	{
		return hasDied;
	}

	public Vector3 getSpeechBubblePosition()
	{
		return cachedTransformSpeechBubble.position;
	}

	protected float getDistanceToGround(Transform target)
	{
		return Mathf.Abs(target.position.y - getGroundHitPos(target).y);
	}

	protected Vector2 getGroundHitPos(Transform target)
	{
		// Casts straight down from the target against the ground layer only.
		int mask = 1 << Statics.script.layerIdGround;
		return Physics2D.Raycast(target.position, Vector2.up * -1, int.MaxValue, mask).point;
	}

	protected void lookAt2D(Transform part, Transform target, float ratio)
	{
		Vector3 direction = target.position - part.position;
		// Adding 90 degrees turns the part so that its local negative y axis points at the target,
		// and ratio lerps it part of the way on each call.
		float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 90f;
		part.rotation = Quaternion.Lerp(part.rotation, Quaternion.Euler(new Vector3(0, 0, angle)), ratio);
	}

	/// <summary>
	/// Clamps distance plus offset to 0..10. Scale runs from maxScale at 0 to minScale at 10, and
	/// alpha is closeness cubed: at 5, closeness is 0.5, which gives the middle scale and alpha
	/// 0.125.
	/// </summary>
	protected void scaleShadow(Transform shadow, float minScale, float maxScale, float dist, float distOffset)
	{
		dist = Mathf.Clamp(dist + distOffset, 0f, _shadowReactDist);
		float percentage = 1 / _shadowReactDist * (_shadowReactDist - dist);
		float scale = minScale + (maxScale - minScale) * percentage;

		shadow.localScale = new Vector3(scale, scale, 1f);
		ColorUtils.setAlpha(shadow.GetComponent<Renderer>(), Mathf.Pow(percentage, 3));
	}

	protected abstract void setStartJointLimits();
	protected abstract void beforeWalking();
	protected abstract void nextLeg();
	protected abstract void applyWalkForce();
	protected abstract void updateHeadRotation(float ratio);
	protected abstract void updateLegParts();
	protected abstract void baseUpdate();
	protected abstract void startHighscore();
	protected abstract float getLegsCenter();
	protected abstract bool isSplit();
	protected abstract bool isFallBackward();
	protected abstract bool isFallForward();
	public abstract float getCharacterDistance();
	public abstract Transform getBody();
	public abstract Vector3 getHeadPosition();
	public abstract Vector3 getHeadPostition();
}
