// Stand-in for UnityEngine.SocialPlatforms: SubtitleTriggers names the namespace in a using but calls
// nothing in it, so it only has to exist.
namespace UnityEngine.SocialPlatforms
{
    internal static class Placeholder { }
}
