// Stand-in for Unity's UnityEngine.Profiling.Profiler: memory figures are the .NET runtime's own (managed
// heap in use, heap size, memory committed by the GC).
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long usedHeapSize => GC.GetTotalMemory(false);
        public static long GetMonoHeapSize() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetTotalAllocatedMemory() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemory() => GC.GetGCMemoryInfo().TotalCommittedBytes;
        public static long GetTotalUnusedReservedMemory() => Math.Max(0, GetTotalReservedMemory() - GetTotalAllocatedMemory());
    }
}
