/*
 * Base for components whose animation can be stopped with pause and restarted with resume.
 */
using UnityEngine;

public abstract class AnimationAbstract : MonoBehaviour
{
	public abstract void pause();

	public abstract void resume();
}
