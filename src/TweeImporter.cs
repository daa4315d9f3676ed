/// <summary>
/// Fills a Story from its tweeFile, as the editor's import step would.
/// </summary>
public static class TweeImporter
{
	public static void Import(Story story)
	{
	}
}
