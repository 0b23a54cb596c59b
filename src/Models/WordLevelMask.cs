/*
 * Each level is its own bit, so all seven together make 127.
 */
using System;

namespace SubMask.Models
{
    // 单词等级（可组合），顺序即词表优先顺序
    [Flags]
    public enum WordLevelMask
    {
        JH = 1,
        MH = 2,
        CET4 = 4,
        CET6 = 8,
        PEE = 16,
        TOEFL = 32,
        SAT = 64,
    }
}
