/// <summary>
/// Counter shared by reference between a batch controller and its creators.
/// </summary>
public class UnSpawned
{
	public int num;
}
