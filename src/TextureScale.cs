/*
 * Resizes a texture in place by bilinear sampling of its own pixels, then calls onDone with true
 * before returning.
 */
using System;
using UnityEngine;

public class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight, Action<bool> onDone) {
		Color[] colors = tex.GetPixels();
		int w = tex.width;
		int h = tex.height;
		Color[] newColors = new Color[newWidth * newHeight];
		// Maps corner to corner. With w 4 and newWidth 7, ratioX is 0.5, so x 3 samples halfway
		// between source pixels 1 and 2. Max guards against a target width of 1.
		float ratioX = (float)(w - 1) / Math.Max(newWidth - 1, 1);
		float ratioY = (float)(h - 1) / Math.Max(newHeight - 1, 1);
		for (int y = 0; y < newHeight; y++) {
			int y1 = (int)(y * ratioY);
			int y2 = Math.Min(y1 + 1, h - 1);
			float lerpY = y * ratioY - y1;
			for (int x = 0; x < newWidth; x++) {
				int x1 = (int)(x * ratioX);
				int x2 = Math.Min(x1 + 1, w - 1);
				float lerpX = x * ratioX - x1;
				Color bottom = Color.Lerp(colors[y1 * w + x1], colors[y1 * w + x2], lerpX);
				Color top = Color.Lerp(colors[y2 * w + x1], colors[y2 * w + x2], lerpX);
				newColors[y * newWidth + x] = Color.Lerp(bottom, top, lerpY);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(newColors);
		tex.Apply();
		onDone(true);
	}
}
