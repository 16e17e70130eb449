/*
 * Lazily creates one shared progression manager. It picks the Amazon variant for the ProjectWest
 * platform setting or a device model starting with "Amazon", and the Android variant otherwise.
 */
using P31;
using UnityEngine;
using UnionAssets.FLE;

using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;


public class ProgressionManager
{
	
	private static ProgressionManagerAbstract _instance;

	public static ProgressionManagerAbstract getInstance() 
	{
				if (_instance == null) {

						if (Settings.isPlatform (Settings.Platform.ProjectWest) || SystemInfo.deviceModel.StartsWith("Amazon")) {
								_instance = new ProgressionManagerAmazon ();
						} else {
								_instance = new ProgressionManagerAndroid ();
						}
				}
				return _instance;
	}
}
