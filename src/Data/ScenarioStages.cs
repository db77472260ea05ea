/// <summary>
/// The stages of a scenario; each names the Messenger event raised when a scenario reaches it.
/// </summary>
public static class ScenarioStages
{
	public static class Stage_End
	{
		public const string EventName = "ScenarioStages.Stage_End";
	}
}
