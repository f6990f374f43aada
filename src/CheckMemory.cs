/*
 * Builds a short memory report from the Unity profiler's used heap size, or the GC's total when
 * the profiler reports 0, in whole megabytes over the system memory size.
 */
using UnityEngine;
using System;

public class CheckMemory {
    static float MainMemorySize;
    public CheckMemory(){
        MainMemorySize = SystemInfo.systemMemorySize;
    }
    static int _1MB = 1048576;//1024*1024
   public static string GetMemoryDataString(){
        MainMemorySize = SystemInfo.systemMemorySize;
        uint usedHeapSize = UnityEngine.Profiler.usedHeapSize;
        if (usedHeapSize <= 0){
            usedHeapSize = (uint)System.GC.GetTotalMemory(false);
        }
        // Integer division truncates: 52,428,800 bytes gives 50, so with 2048 MB of system memory
        // the string reads 【50/2048 MB】.
        string memoryStr = "【" + (usedHeapSize/_1MB) + "/" + MainMemorySize + " MB】";
        return memoryStr;
    }
}
