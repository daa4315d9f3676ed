/// <summary>
/// How a SetterNode changes its variable; the compound operators apply to floats only.
/// </summary>
public enum SetterOperator
{
	Equal,
	PlusEquals,
	MinusEquals,
	TimesEquals,
	DivideEquals
}
