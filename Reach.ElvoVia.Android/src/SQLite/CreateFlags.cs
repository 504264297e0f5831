/*
 * Bit flags for table creation; AllImplicit is ImplicitPK and ImplicitIndex combined (0x001 |
 * 0x002).
 */
using System;
using System.Linq.Expressions;

namespace SQLite
{
    [Flags]
    public enum CreateFlags
    {
        None = 0x000,
        ImplicitPK = 0x001,
        ImplicitIndex = 0x002,

        AllImplicit = 0x003,

        AutoIncPK = 0x004
    }
}
