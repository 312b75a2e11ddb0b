/*
 * Holds per-item active and inactive label colors that turnPage applies.
 */
using UnityEngine;

public class ActivitySelectItemColorBoard : MonoBehaviour {

	public Color activeColor;
	public Color unactiveColor;

}
