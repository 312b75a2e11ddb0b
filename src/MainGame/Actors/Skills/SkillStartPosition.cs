/// <summary>
/// Integer codes 1 to 8 for where a skill starts: foot, hand, chest, weapon or head of the caster,
/// or foot, chest or head of the target.
/// </summary>
public class SkillStartPosition
{
	
	public const int SelfFoot = 1;
	public const int SelfHand = 2;
	public const int SelfChest = 3;
	public const int SelfWeapon = 4;
	public const int SelfHead = 5;
	public const int TargetFoot = 6;
	public const int TargetChest = 7;
	public const int TargetHead = 8;

	public SkillStartPosition ()
	{
	}
}
