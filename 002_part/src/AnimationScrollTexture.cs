/*
 * Scrolls the material's main texture along v at minus Speed per second, derived from total
 * elapsed time.
 */
using UnityEngine;

[System.Serializable]
public partial class AnimationScrollTexture : MonoBehaviour
{
   public AnimationScrollTexture(){
      Speed = 0.25f;
   }
   
   public virtual void FixedUpdate () {
      var offset = Time.time * -Speed;
      renderer.material.mainTextureOffset = new Vector2 (0, offset);
   }
}
