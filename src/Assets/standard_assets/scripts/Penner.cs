/*
 * Sine ease-in: it returns b at t=0 and b+c at t=d, starting slowly.
 */
using System;

public class Penner
{
	public static float SineEaseIn(float t, float b, float c, float d) {
		return -c * (float)Math.Cos(t / d * (Math.PI / 2)) + c + b;
	}
}
