/*
 * Tracks how far the character gets in a level, shows it on the HUD, and places pooled marker
 * lines along the track for the record, daily best, friends' scores, the previous run and every 10
 * m. When the level character is ready, add() resets all run state, reads saved scores and places
 * the first markers. Update() then refreshes the score, adds distance markers, checks passed
 * friends and fires confetti every 20 m, each on its own timer. dead() settles the run, drives the
 * end screen and saves the score. remove() returns every marker to the pool when the level closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class Score : MonoBehaviour
{
	/// <summary>
	/// Added to every marker's x on top of the start position and distance.
	/// </summary>
	private const float _offsetCorrection = 0.15f;

	/// <summary>
	/// Seconds between score refreshes in updateScore.
	/// </summary>
	private const float _scoreUpdateInterval = 0.09f;

	/// <summary>
	/// Metres per confetti burst: one starts each time the distance crosses a new multiple of this.
	/// </summary>
	private const float _celebrateDist = 20f;

	/// <summary>
	/// Set in Start to the live instance so other scripts can reach it.
	/// </summary>
	public static Score script = null;

	public GameObject prefabLineRecord;

	public GameObject prefabLineDailyRecord;

	public GameObject prefabLineFriend;

	public GameObject prefabLinePrevious;

	public GameObject prefabLineDistance;

	private Character _scriptCharacter;

	private Highscore _scriptHighscore;

	private TextMesh _textMeshScore;

	private TextMesh _textMeshRecord;

	private float _highscore;

	private float _dailyHighScore;

	private float _currScore;

	private Transform _iconStar;

	private Transform _container;

	private bool _wasHighscore;

	private bool _bragable;

	/// <summary>
	/// Count of distance markers placed; addLines raises it to match the distance covered.
	/// </summary>
	private int _linesAdded;

	private float _currDistanceLinePos;

	private float _characterStartPos;

	private Transform _textRecord;

	private float _timeSinceLastLineAdd;

	private float _oldHighscore;

	private float _timeSinceLastUpdate;

	private float _lastCheckDistance;

	private float _lastDistanceInterval;

	private int _distanceConfettiToAdd;

	private float _lastCheckFriendsPassed;

	/// <summary>
	/// Friend lines not yet overtaken; each leaves the list once passed, so its image is tweened
	/// only once.
	/// </summary>
	private List<LineFriend> _addFriendLines;

	/// <summary>
	/// Every placed marker, scanned by getLineCloseTo to keep markers about 2 units apart.
	/// </summary>
	private List<Line> _addedLines;

	public void Start()
	{
		script = this;
		UnityEngine.Object.DontDestroyOnLoad(this);
		_container = base.transform.Find("container");
		_textMeshScore = _container.Find("text-score").GetComponent<TextMesh>();
		_textRecord = _container.Find("text-record");
		_textMeshRecord = _textRecord.GetComponent<TextMesh>();
		_iconStar = _container.Find("icon-star");
		// Anchors the container near the bottom-left screen corner from the half screen size.
		_container.position = new Vector3(0f - Statics.script.halfScreenSize.x + 0.68f + 1.5f, 0f - Statics.script.halfScreenSize.y + 0.68f);
		// Stays hidden until add runs on the character-ready event.
		base.gameObject.SetActive(value: false);
		if (Settings.ALL_COSTUMES_AVAILABLE)
		{
			_container.localPosition += new Vector3(-1.2f, 0f, 0f);
		}
		// add re-runs for each level start; remove runs when the level closes.
		GameStates.onLevelCharacterReady += add;
		ManagerTransition.script.onLevelClosed += remove;
	}

	/// <summary>
	/// Returns every marker type to the pool and hides the HUD.
	/// </summary>
	private void remove()
	{
		Pool.putAllBackOfType(prefabLineDistance);
		Pool.putAllBackOfType(prefabLineFriend);
		Pool.putAllBackOfType(prefabLineRecord);
		Pool.putAllBackOfType(prefabLineDailyRecord);
		Pool.putAllBackOfType(prefabLinePrevious);
		base.gameObject.SetActive(value: false);
	}

	private void add()
	{
		_wasHighscore = false;
		_bragable = false;
		_linesAdded = 0;
		_currScore = 0f;
		// MaxValue makes the first Update refresh the score and place markers at once instead of
		// after a full interval.
		_timeSinceLastLineAdd = float.MaxValue;
		_timeSinceLastUpdate = float.MaxValue;
		_currDistanceLinePos = 0f;
		_lastCheckDistance = 0f;
		_lastDistanceInterval = 0f;
		_distanceConfettiToAdd = 0;
		_lastCheckFriendsPassed = 0f;
		_addedLines = new List<Line>();
		_addFriendLines = new List<LineFriend>();
		// Record as it stood at level start, before this run saves anything; dead and allowRestart
		// compare against it.
		_oldHighscore = SaveDataManager.getInstance().getFloat("highscore_" + Application.loadedLevelName);
		_scriptCharacter = Character.script;
		_scriptHighscore = Highscore.script;
		_characterStartPos = _scriptCharacter.getCharacterStartDistanceX();
		Pool.putAllBackOfType(prefabLineDistance);
		Pool.putAllBackOfType(prefabLineFriend);
		Pool.putAllBackOfType(prefabLineRecord);
		Pool.putAllBackOfType(prefabLineDailyRecord);
		Pool.putAllBackOfType(prefabLinePrevious);
		_highscore = SaveDataManager.getInstance().getFloat("highscore_" + Application.loadedLevelName);
		if (_highscore > 0f)
		{
			_iconStar.gameObject.SetActive(value: true);
			addLine("record", _highscore);
		}
		else
		{
			_iconStar.gameObject.SetActive(value: false);
		}
		updateDailyHighScore();
		// The daily line shows only above 1 m and more than 2 m short of the record: record 50
		// with daily 47 gives a gap of 3 and a line, daily 49 does not.
		float recordGap = _highscore - _dailyHighScore;
		if (_dailyHighScore > 1f && recordGap > 2f)
		{
			addLine("dailyrecord", _dailyHighScore);
		}
		// Order matters: record and daily lines are placed first, so friends near them are skipped
		// and the previous-run line yields to anything but a distance marker.
		addFriendScores();
		float value = SaveDataManager.getInstance().getFloat("highscore_" + Application.loadedLevelName + "_previous");
		// Skipped when it equals the record, whose line already marks that spot.
		if (value > 0f && value != _highscore)
		{
			addLine("previous", value);
		}
		base.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Places one pooled marker at start x plus distance plus 0.15 (start 5 and 10 m give x 15.15),
	/// then settles clashes with any marker within 2 units by type.
	/// </summary>
	private void addLine(string type, float distance, DataProfile friend = null)
	{
		float linePos = _characterStartPos + distance + _offsetCorrection;
		if (type == "record")
		{
			LineRecord lineRecord = Pool.get(prefabLineRecord) as LineRecord;
			// A record line replaces any nearby marker and also drops it from the friend list so
			// it is not tweened.
			Line lineCloseTo = getLineCloseTo(linePos);
			if (lineCloseTo != null)
			{
				if (lineCloseTo.getType() == "friend")
				{
					_addFriendLines.Remove(lineCloseTo as LineFriend);
				}
				lineCloseTo.putBackInPool();
			}
			// The same text also goes to the HUD record label.
			string recordText = (_textMeshRecord.text = string.Format("{0:0.00}", Math.Round(distance, 2)) + " M");
			lineRecord.transform.position = new Vector2(linePos, lineRecord.transform.position.y);
			lineRecord.textMesh.text = recordText;
			_addedLines.Add(lineRecord);
		}
		else if (type == "dailyrecord")
		{
			LineDailyRecord lineDailyRecord = Pool.get(prefabLineDailyRecord) as LineDailyRecord;
			Line lineCloseTo = getLineCloseTo(linePos);
			if (lineCloseTo != null)
			{
				if (lineCloseTo.getType() == "friend")
				{
					_addFriendLines.Remove(lineCloseTo as LineFriend);
				}
				lineCloseTo.putBackInPool();
			}
			string dailyText = string.Format("{0:0.00}", Math.Round(distance, 2)) + " M";
			lineDailyRecord.transform.position = new Vector2(linePos, lineDailyRecord.transform.position.y);
			lineDailyRecord.textMesh.text = dailyText;
			_addedLines.Add(lineDailyRecord);
		}
		else if (type == "friend")
		{
			// Friends yield to a nearby record or daily record and otherwise replace whatever
			// marker is near.
			Line lineCloseTo = getLineCloseTo(linePos);
			bool addFriendLine = true;
			if (lineCloseTo != null)
			{
				if (lineCloseTo.getType() == "record" || lineCloseTo.getType() == "dailyrecord")
				{
					addFriendLine = false;
				}
				else
				{
					_addedLines.Remove(lineCloseTo);
					_addFriendLines.Remove(lineCloseTo as LineFriend);
					lineCloseTo.putBackInPool();
				}
			}
			if (addFriendLine)
			{
				LineFriend lineFriend = Pool.get(prefabLineFriend) as LineFriend;
				string friendText = string.Format("{0:0.00}", Math.Round(distance, 2)) + " M";
				lineFriend.transform.position = new Vector2(linePos, lineFriend.transform.position.y);
				// Uses the sprite cached in Awake when the friend has no picture.
				if (friend.getSprite())
				{
					lineFriend.spriteRenderer.sprite = friend.getSprite();
				}
				else
				{
					lineFriend.spriteRenderer.sprite = lineFriend.originalSprite;
				}
				// Restores full scale, since checkFriendsCoroutine squashes the image's y scale to
				// 0 once passed.
				lineFriend.friendImage.transform.localScale = new Vector3(1f, 1f, 1f);
				lineFriend.textMesh.text = friendText;
				_addFriendLines.Add(lineFriend);
				_addedLines.Add(lineFriend);
			}
		}
		else if (type == "previous")
		{
			Line lineCloseTo = getLineCloseTo(linePos);
			bool addPreviousLine = true;
			if (lineCloseTo != null)
			{
				// The previous-run line displaces only a distance marker; any other nearby marker
				// wins.
				if (lineCloseTo.getType() == "distance")
				{
					lineCloseTo.putBackInPool();
				}
				else
				{
					addPreviousLine = false;
				}
			}
			if (addPreviousLine)
			{
				LinePrevious linePrevious = Pool.get(prefabLinePrevious) as LinePrevious;
				string previousText = string.Format("{0:0.00}", Math.Round(distance, 2)) + " M";
				linePrevious.transform.position = new Vector2(linePos, linePrevious.transform.position.y);
				linePrevious.textMesh.text = previousText;
				_addedLines.Add(linePrevious);
			}
		}
		else if (type == "distance")
		{
			Line lineCloseTo = getLineCloseTo(linePos);
			// Distance markers never displace anything; they are dropped when any marker is within
			// 2 units.
			if (lineCloseTo == null)
			{
				LineDistance lineDistance = Pool.get(prefabLineDistance) as LineDistance;
				lineDistance.transform.position = new Vector2(linePos, lineDistance.transform.position.y);
				lineDistance.textMesh.text = string.Format("{0:0.00}", Math.Round(distance, 2)) + " M";
				_addedLines.Add(lineDistance);
			}
		}
	}

	/// <summary>
	/// Linear scan returning the first marker whose x lies within 2 units of the given x, or null.
	/// </summary>
	private Line getLineCloseTo(float distance)
	{
		int count = _addedLines.Count;
		Line line = null;
		for (int i = 0; i < count; i++)
		{
			line = _addedLines[i];
			if (Mathf.Abs(line.transform.position.x - distance) < 2f)
			{
				return line;
			}
		}
		return null;
	}

	/// <summary>
	/// Adds friend lines for at most the first 20 entries, skipping zero scores; a score becomes
	/// metres through NumberConvert.longToFloat divided by 100.
	/// </summary>
	private void addFriendScores()
	{
		CollectionScores friendHighscores = ProgressionManager.getInstance().getFriendHighscores(Application.loadedLevelName, true);
		if (friendHighscores == null)
		{
			return;
		}
		int count = friendHighscores.count();
		int maxFriends = 20;
		DataScore dataScore = null;
		if (count > maxFriends)
		{
			count = maxFriends;
		}
		for (int i = 0; i < count; i++)
		{
			dataScore = friendHighscores.getAt(i);
			if (dataScore.score != 0L)
			{
				addLine("friend", NumberConvert.longToFloat(dataScore.score) / 100f, dataScore.profile);
			}
		}
	}

	public void Update()
	{
		// The score stays frozen while the character lies still.
		if (!_scriptCharacter.getIsLyingStill())
		{
			updateScore();
		}
		_lastCheckDistance += Time.deltaTime;
		if (_lastCheckDistance > 1f)
		{
			_lastCheckDistance = 0f;
			float currDistance = _scriptCharacter.getCurrDistance();
			// Whole 20 m steps covered, checked once a second: 47 m gives 2.
			float distanceInterval = Mathf.FloorToInt(currDistance / _celebrateDist);
			if (distanceInterval > _lastDistanceInterval)
			{
				_lastDistanceInterval = distanceInterval;
				// Adds 5 to 15 pieces to any still pending, then restarts the coroutine so one
				// copy drains the count.
				_distanceConfettiToAdd += Mathf.RoundToInt(UnityEngine.Random.Range(5f, 15f));
				StopCoroutine("addConfettiCoroutine");
				StartCoroutine("addConfettiCoroutine");
			}
		}
		checkPassedFriends();
		addLines();
	}

	private IEnumerator addConfettiCoroutine()
	{
		// Spawns one piece every 0.05 to 0.1 s until the pending count runs out.
		while (_distanceConfettiToAdd > 0)
		{
			_distanceConfettiToAdd--;
			GameObject confetti = _scriptHighscore.getRandomConfetti(2f);
			confetti.layer = Statics.script.layerIdDirt;
			confetti.GetComponent<Renderer>().sortingOrder = 2;
			confetti.GetComponent<PoolItem>().setCameraName("main");
			confetti.GetComponent<Rigidbody2D>().gravityScale = 1f;
			// Drops from 8 to 14 units ahead of and 10 above the head, pushed back toward smaller
			// x.
			confetti.transform.position = _scriptCharacter.getHeadPosition() + new Vector3(UnityEngine.Random.Range(8f, 14f), 10f, 0f);
			confetti.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-2f, -10f), 0f), ForceMode2D.Impulse);
			// Random rotation snapped to a multiple of 90 degrees.
			confetti.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Floor(UnityEngine.Random.value * 360f / 90f) * 90f));
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f));
		}
	}

	private void checkPassedFriends()
	{
		_lastCheckFriendsPassed += Time.deltaTime;
		if (!(_lastCheckFriendsPassed < 0.7f))
		{
			_lastCheckFriendsPassed = 0f;
			StartCoroutine("checkFriendsCoroutine");
		}
	}

	/// <summary>
	/// Checks one friend line per frame; once the body's x passes it, its image is squashed to zero
	/// height with a bounce and it leaves the list.
	/// </summary>
	private IEnumerator checkFriendsCoroutine()
	{
		int size = _addFriendLines.Count;
		LineFriend poolItem = null;
		for (int i = 0; i < size; i++)
		{
			poolItem = _addFriendLines[i];
			// The character can be gone during the frames this coroutine spans.
			if (_scriptCharacter == null || _scriptCharacter.getBody() == null)
			{
				break;
			}
			if (_scriptCharacter.getBody().position.x > poolItem.transform.position.x)
			{
				HOTween.To(poolItem.friendImage, 0.7f, new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f)).Ease(EaseType.EaseOutBounce).AutoKill(true));
				// Removing at i and stepping i and size back keeps the next line from being
				// skipped.
				_addFriendLines.RemoveAt(i);
				size--;
				i--;
			}
			yield return null;
		}
	}

	private void updateScore()
	{
		_timeSinceLastUpdate += Time.deltaTime;
		if (!(_timeSinceLastUpdate < _scoreUpdateInterval))
		{
			_timeSinceLastUpdate = 0f;
			// Also folds the new distance into the daily best.
			_currScore = _scriptCharacter.getCurrDistance();
			updateDailyHighScore();
			_textMeshScore.text = getScoreAsString();
			if (_textRecord != null)
			{
				Vector3 localPosition = _textMeshScore.gameObject.transform.localPosition;
				// The star goes 0.7 past the score text's width and the record text 0.35 further,
				// so both shift as the score grows.
				localPosition.x += _textMeshScore.GetComponent<Renderer>().bounds.size.x + 0.7f;
				_iconStar.localPosition = new Vector3(localPosition.x, _iconStar.localPosition.y, _iconStar.localPosition.z);
				localPosition.x += 0.35f;
				_textRecord.localPosition = localPosition;
			}
		}
	}

	/// <summary>
	/// Keeps today's best per level in PlayerPrefs as the date, a dash, then the score.
	/// </summary>
	private void updateDailyHighScore()
	{
		string separator = "-";
		string libId = "daily_highscore" + Application.loadedLevelName;
		// Short date pattern, which depends on the current culture.
		string date = DateTime.Today.ToString("d");
		string storedEntry = PlayerPrefs.GetString(libId);
		if (string.IsNullOrEmpty(storedEntry))
		{
			// A missing entry starts today's best at 0.
			PlayerPrefs.SetString(libId, date + separator + "0");
			_dailyHighScore = 0f;
			return;
		}
		// Splits at the last dash, so a date that itself holds dashes stays whole.
		string[] dateAndScore = { storedEntry.Remove(storedEntry.LastIndexOf(separator[0])), storedEntry.Substring(storedEntry.LastIndexOf(separator[0]) + 1) };
		_dailyHighScore = float.Parse(dateAndScore[1]);
		if (_currScore > _dailyHighScore)
		{
			_dailyHighScore = _currScore;
		}
		// A stored date before today resets the value to 0 before it is saved with today's date.
		if (DateTime.Compare(DateTime.Parse(dateAndScore[0]), DateTime.Parse(date)) < 0)
		{
			_dailyHighScore = 0f;
		}
		PlayerPrefs.SetString(libId, date + separator + _dailyHighScore.ToString());
	}

	/// <summary>
	/// Keeps distance markers three 10 m steps ahead: at 25 m the target is 3 + 2 = 5, so markers
	/// stand at 10 to 50 m.
	/// </summary>
	private void addLines()
	{
		_timeSinceLastLineAdd += Time.deltaTime;
		if (!(_timeSinceLastLineAdd < 1.05f))
		{
			_timeSinceLastLineAdd = 0f;
			float lineSpacing = 10f;
			float currDistance = _scriptCharacter.getCurrDistance();
			int targetLines = 3 + Mathf.FloorToInt(currDistance / lineSpacing);
			while (_linesAdded < targetLines)
			{
				_currDistanceLinePos += lineSpacing;
				_linesAdded++;
				addLine("distance", _currDistanceLinePos);
			}
		}
	}

	public string getScoreAsString()
	{
		return string.Format("{0:0.00}", Math.Round(_currScore, 2)) + " M";
	}

	public float getRawScore()
	{
		return _currScore;
	}

	public bool wasHighscore()
	{
		return _wasHighscore;
	}

	public bool bragable()
	{
		return _bragable;
	}

	/// <summary>
	/// Runs updateScore once more, which refreshes only if its interval has passed.
	/// </summary>
	public void dead()
	{
		updateScore();
		if (_currScore > 10f)
		{
			_bragable = true;
		}
		// A win needs a saved record from level start, so a first run never shows the win colour
		// or highscore effect.
		if (_oldHighscore != 0f && _currScore > _oldHighscore)
		{
			_wasHighscore = true;
			GameEnd.script.changeColor(GameEnd.script.colorWin);
		}
		else
		{
			GameEnd.script.changeColor(GameEnd.script.colorLose);
		}
		MainUI.script.buttonRotateRestart.rotate(1f);
		GameEnd.script.add();
		Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":score", _currScore);
		if (_wasHighscore)
		{
			Highscore.script.add();
			_scriptCharacter.highscoreEffect();
		}
		// After the end screen, the run is submitted and stored as the previous score that add
		// reads next time.
		submitFriendBeaten();
		ProgressionManager.getInstance().setHighscore(Application.loadedLevelName, _currScore);
		SaveDataManager.getInstance().setFloat("highscore_" + Application.loadedLevelName + "_previous", _currScore);
	}

	public void restart()
	{
		// Only runs above 0.1 m become the previous score.
		if (_currScore > 0.1f)
		{
			SaveDataManager.getInstance().setFloat("highscore_" + Application.loadedLevelName + "_previous", _currScore);
		}
	}

	/// <summary>
	/// Blocks restarting while a record-beating run is still going.
	/// </summary>
	public bool allowRestart()
	{
		if (_currScore > _oldHighscore && !_scriptCharacter.getHasDied())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Counts every friend with a nonzero score below the current one, with no 20-entry cap, and
	/// submits that count.
	/// </summary>
	private void submitFriendBeaten()
	{
		CollectionScores friendHighscores = ProgressionManager.getInstance().getFriendHighscores(Application.loadedLevelName, true);
		if (friendHighscores != null)
		{
			int beatenCount = 0;
			int count = friendHighscores.count();
			DataScore dataScore = null;
			for (int i = 0; i < count; i++)
			{
				dataScore = friendHighscores.getAt(i);
				if (dataScore.score != 0L)
				{
					float friendScore = NumberConvert.longToFloat(dataScore.score) / 100f;
					if (_currScore > friendScore)
					{
						beatenCount++;
					}
				}
			}
			AchievementCalculator.getInstance().submitFriendBeaten(beatenCount);
		}
	}
}
