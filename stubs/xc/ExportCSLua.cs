// Stand-in for xc.ExportCSLua (the studio's Lua export marker attribute): a marker only.
using System;

namespace xc
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class ExportCSLua : Attribute { }
}
