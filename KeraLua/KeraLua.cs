/*
 * Delegate shapes for native functions and debug hooks that receive a Lua state.
 */
namespace KeraLua
{
    public delegate int LuaNativeFunction(LuaState luaState);
    public delegate void LuaHook(LuaState l, LuaDebug ar);
}
