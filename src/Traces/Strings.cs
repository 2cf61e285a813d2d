/*
 * Constants for the asset-creation menu entry and the wrong-argument warning, whose parts are
 * joined by the format string.
 */
namespace Traces {
    static class Strings
    {
        public const string EventFileName = "New Game Event";
        public const string EventMenuName = "Traces/Game Event";

        public const string RequiresArgs = "The called event requires an argument of type:";
        public const string RecievedArgs = " Recieved arguments of type: ";
        public const string WrongArgsFormat = "{0} {1}.{2}{3}";
    }
}
