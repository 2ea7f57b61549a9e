using UnityEngine;

// The fields of alpha_c, public as UnityScript declares them.
public partial class alpha_c
{
   public Color co;
   public float delay;
   public float alpha_speed;
}
