/*
 * Holds a friend's id, name and avatar. The avatar is scaled to 60 pixels wide once, and a Sprite
 * is built from it in the scaling callback.
 */
using System;
using P31;
using UnityEngine;

public class DataProfile {
	public DataProfile(string id, string username, Texture2D image) {
		this.id = id;
		this.username = username;
		this.image = image;
		initiateScale ();
	}

	private bool _scaleInitiated = false;
	public string id = string.Empty;
	public string username = string.Empty;
	public Texture2D image;

	private Sprite _sprite;

	/// <summary>
	/// Only the first non-null image is ever kept; later ones are ignored.
	/// </summary>
	public void setImage(Texture2D image) {
		if (image == null) {
						return;
				}

		if (this.image != null) {
			return;
		}

		this.image = image;
		initiateScale ();
	}

	private void initiateScale() {

		if (_scaleInitiated)return;

		if (image != null && image.width != 0) {
			
			_scaleInitiated = true;
	
			// Keeps the aspect ratio: a 120x90 image gives a scale of 0.75 and becomes 60x45.
			float scale = (float) image.height / (float) image.width;
			int newWidth = 60;
			int newHeight = Mathf.RoundToInt (newWidth*scale);

			TextureScale.Bilinear (image, newWidth, newHeight, onTextureScaled);
		}		
	}

	private void onTextureScaled(bool success) {


		_sprite = Sprite.Create (image, new Rect (0, 0, image.width, image.height), new Vector2 (0f, 0f));
		
		UnityEngine.Object.DontDestroyOnLoad (_sprite);
	}

	/// <summary>
	/// Returns null until scaling has completed; the call also retries scaling if no image had
	/// arrived earlier.
	/// </summary>
	public Sprite getSprite() {
		initiateScale ();
		return _sprite;
	}
}
