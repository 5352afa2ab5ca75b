/*
 * Abstract base for events that belong to a PlayEventList; subclasses implement Play with a
 * MonoBehaviour host and can use the settable reserve timer.
 */
using UnityEngine;

public abstract class PlayEvent {
	protected PlayEventList mPlayEventList;
	protected float mReserveTimer;

	// constructor
	public PlayEvent(PlayEventList pPlayEventList) {
		mPlayEventList = pPlayEventList;
	}

	// property
	public PlayEventList aPlayEventList {
		get {
			return mPlayEventList;
		} }

	public float aReserveTimer {
		get {
			return mReserveTimer;
		}
		set {
			mReserveTimer = value;
		} }

	// function
	public abstract bool Play(MonoBehaviour pMonoBehaviour);
}
