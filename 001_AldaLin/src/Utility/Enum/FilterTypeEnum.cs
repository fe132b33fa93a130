/*
 * Two filter kinds, segment and technology, with implicit values zero and one.
 */
using System;

namespace AldaLin.Utility.Enum
{
    public enum FilterTypeEnum
    {
        Segment,
        Technology
    }
}
