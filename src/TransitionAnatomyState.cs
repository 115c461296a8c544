/*
 * Bundles a target AnatomyState with a duration, one second by default, and an immediate flag.
 */
using UnityEngine;

public class TransitionAnatomyState {

	public bool doImmediate = false;
	public float transitionDuration = 1.0f;
	public AnatomyState finalState = new AnatomyState();
}
