/*
 * Turns the object around, moves it along its local x axis at a random 7 to 9 units per second,
 * and destroys it six seconds after Start.
 */
using UnityEngine;

[System.Serializable]
public partial class Script_missile : MonoBehaviour
{
   public Script_missile(){
   }
   
   public virtual void Start () {
      transform.eulerAngles = new Vector3 (0, 180, 0);
      timeKill = Time.time;
      randomSpeed = Random.Range (7.0f, 9.0f);
   }
   
   public virtual void Update () {
      var move = Time.deltaTime * randomSpeed;
      transform.Translate (move, 0, 0);
      
      if (Time.time > timeKill + 6) {
         Destroy (gameObject);
      }
   }
}
