// The fields of DeadTime, public as UnityScript declares them.
public partial class DeadTime
{
   public float deadTime;
}
