// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager, which the generated Resource class
// calls to fix up resource ids (there are no library resources to fix up here).
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
