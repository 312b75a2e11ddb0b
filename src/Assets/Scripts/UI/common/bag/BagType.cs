/*
 * Named integer codes for bag item categories.
 */
using UnityEngine;

public class BagType {
	public const int EQUIP = 1; 
	public const int GIFT = 2;
	public const int JEWEL = 3 ;
	public const int EXPWATER = 6;
	public const int GOLDGOODS = 7 ;

}
