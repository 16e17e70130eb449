// Stand-in for the Everyplay plugin: supported, recording kept as state and printed, ReadyForRecording fired on the frame after subscribing.
using UnityEngine;

public static class Everyplay
{
	public delegate void ReadyForRecordingDelegate(bool enabled);
	private static ReadyForRecordingDelegate _readyForRecording;
	private static GameObject _notifier;

	public static event ReadyForRecordingDelegate ReadyForRecording
	{
		add
		{
			_readyForRecording += value;
			if (_notifier == null)
			{
				_notifier = Engine.nextFrame("Everyplay", fireReadyForRecording);
			}
		}
		remove { _readyForRecording -= value; }
	}

	public static bool isRecording { get; private set; }
	public static bool recordingMade { get; private set; }

	private static void fireReadyForRecording()
	{
		_readyForRecording?.Invoke(true);
	}

	/// <summary>
	/// Always true in this stub; the Everyplay plugin reports whether the device can use it.
	/// </summary>
	public static bool IsSupported()
	{
		return true;
	}

	public static bool IsRecordingSupported()
	{
		return true;
	}

	public static void SetLowMemoryDevice(bool state)
	{
	}

	public static void SetTargetFPS(int fps)
	{
	}

	public static void SetMetadata(string key, object value)
	{
	}

	public static void StartRecording()
	{
		isRecording = true;
		Debug.Log("Everyplay: recording starts");
	}

	public static void StopRecording()
	{
		if (isRecording)
		{
			Debug.Log("Everyplay: recording stops");
		}
		recordingMade |= isRecording;
		isRecording = false;
	}

	/// <summary>
	/// Only logs here; the plugin plays the last recording.
	/// </summary>
	public static void PlayLastRecording()
	{
		Debug.Log(recordingMade ? "Everyplay: plays the last recording" : "Everyplay: no recording to play");
	}

	public static void ShowWithPath(string path)
	{
		Debug.Log("Everyplay: shows " + path);
	}
}
