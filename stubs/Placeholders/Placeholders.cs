// Stand-in for plug-in namespaces that src only imports and never uses: one placeholder each so the `using` compiles.
namespace DarkTonic.MasterAudio
{
    internal static class Placeholder
    {
    }
}

namespace com.ootii.Messages
{
    internal static class Placeholder
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    internal static class Placeholder
    {
    }
}

namespace HardCoreLib
{
    internal static class Placeholder
    {
    }
}

namespace ProjectUtils
{
    internal static class Placeholder
    {
    }
}
