// Stand-in: namespaces the game names in using lines (LuaInterface in DataMgr.cs, Framework.Utility
// in BallistaUI.cs and BallistaStrUI.cs) but takes nothing from. Compiled into Assembly-CSharp.
namespace LuaInterface
{
}

namespace Framework.Utility
{
}
