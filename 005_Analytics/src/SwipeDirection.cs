/*
 * The four swipe directions, listed clockwise starting from Up.
 */
using UnityEngine;

public enum SwipeDirection {
	Up,
	Right,
	Down,
	Left
}
