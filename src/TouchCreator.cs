/// <summary>
/// A class with no members: it carries no state and runs nothing.
/// </summary>
public class TouchCreator
{
}
