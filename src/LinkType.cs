/// <summary>
/// A Link is always offered; a Choice or an Action only until it is taken once.
/// </summary>
public enum LinkType
{
	Link,
	Choice,
	Action
}
