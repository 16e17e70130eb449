/*
 * Changes only the alpha of a renderer's material colour and keeps its red, green and blue.
 */
using UnityEngine;

public class ColorUtils
{
	public static void setAlpha(Renderer renderer, float alpha) {
		Color color = renderer.material.color;
		color.a = alpha;
		renderer.material.color = color;
	}
}
