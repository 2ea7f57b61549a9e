// The fields of AnimationScrollTexture, public as UnityScript declares them.
public partial class AnimationScrollTexture
{
   public float Speed;
}
