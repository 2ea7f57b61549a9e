/*
 * Fades the material out. Start sets its color to co with alpha forced to 1, then Update lowers
 * alpha each frame once the delay runs out.
 */
using UnityEngine;

[System.Serializable]
public partial class alpha_c : MonoBehaviour
{
   public alpha_c(){
      co = new Color (1, 1, 1, 0);
      delay = 1;
      alpha_speed = 0.01f;
   }
   
   public virtual void Start () {
      renderer.material.color = co;
      var color = renderer.material.color;
      color.a = 1;
      renderer.material.color = color;
   }
   
   public virtual void Update () {
      // Drops by a fixed 0.01 per frame, so a delay of 1 waits 100 frames whatever the frame rate.
      delay -= 0.01f;
      if (delay <= 0) {
         var color = renderer.material.color;
         color.a = renderer.material.color.a - alpha_speed;
         renderer.material.color = color;
         // Clamps alpha so it stays at zero.
         if (renderer.material.color.a <= 0) {
            color = renderer.material.color;
            color.a = 0;
            renderer.material.color = color;
         }
      }
   }
}
