/*
 * Level categories numbered from 1, so Task is 2 and Func 3.
 */
using System;

namespace garderel.LSharpScript {
    public enum LvType {
        Lv = 1,
        Task,
        Func,
    }
}
