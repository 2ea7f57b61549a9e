// The fields of AnimationSpriteSheet, public as UnityScript declares them.
public partial class AnimationSpriteSheet
{
   public int uvX;
   public int uvY;
   public float fps;
}
