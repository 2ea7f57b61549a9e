// The fields of Script_missile, public as UnityScript declares them.
public partial class Script_missile
{
   public float timeKill;
   public float randomSpeed;
}
