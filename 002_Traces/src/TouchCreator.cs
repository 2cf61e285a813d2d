public class TouchCreator
{
}
