// Stand-ins for plug-ins of which the game's code names only the namespace (their packages are not on this
// machine): DarkTonic.MasterAudio, OnePF and Swipe. A namespace of another assembly exists only through a type,
// so each holds one empty class.
namespace DarkTonic.MasterAudio
{
    public static class MasterAudio { }
}

namespace OnePF
{
    public static class OpenIAB { }
}

namespace Swipe
{
    public static class SwipeDetector { }
}
