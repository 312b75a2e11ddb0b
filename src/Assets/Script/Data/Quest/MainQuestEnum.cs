/// <summary>
/// Integer constants for the three quest stages: started, in progress and over.
/// </summary>
public class MainQuestEnum  
{
	public const int StartQuest = 0;
	public const int ProceedQuest = 1;
	public const int OverQuest = 2;	
}
