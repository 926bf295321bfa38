// Stand-in: KeraLua.LuaState, the handle of a Lua state in an older KeraLua. The KeraLua package that
// NLua 1.7.9 brings has LuaDebug but no LuaState; KeraLua/KeraLua.cs names it in two
// delegate signatures and reads no member of it.
namespace KeraLua
{
    public struct LuaState
    {
    }
}
