/*
 * Destroys its game object deadTime seconds after Start runs.
 */
using UnityEngine;

[System.Serializable]
public partial class DeadTime : MonoBehaviour
{
   public DeadTime(){
   }
   
   public virtual void Start () {
      Destroy (gameObject, deadTime);
   }
}
