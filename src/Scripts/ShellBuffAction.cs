/*
 * A shield that absorbs damage in clamped chunks and shows its remaining strength as a particle
 * count. It reports true once it breaks.
 */
using UnityEngine;

public class ShellBuffAction : MonoBehaviour {
	
	public int hp=600;
	public int step=200;
	
	public  bool Effect(int Dmg){
		// With hp 600 and step 200, a 50 hit counts as 200, leaving 400 hp and 2 particles, and
		// the method returns false.
		Dmg=Mathf.Clamp(Dmg,step,hp);
		
		hp=hp-Dmg;
		
		if(hp>=step){
			particleSystem.maxParticles=Mathf.FloorToInt(hp/step);
			return false;
		}
		else{
			return true;
		}
	}
}
