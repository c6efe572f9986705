using System;

namespace Dalvodex.AppRefitInternalGenerated
{
    /// <summary>
    /// Marks the generated Refit client so a linker keeps it (Refit's generator writes this
    /// attribute beside the client it generates).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
