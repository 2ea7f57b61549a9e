using UnityEngine;

/*
	ATTACH TO: any game object with a mesh renderer

	AnimationSpriteSheet

	Animate your uv mapping to loop through different sections of a sprite.
	This is most useful for sprites which are mapped to the x and y index.
*/

[System.Serializable]
public partial class AnimationSpriteSheet : MonoBehaviour
{
   public AnimationSpriteSheet(){
      uvX = 4;
      uvY = 2;
      fps = 24.0f;
   }
   
   public virtual void Update () {
      //Calculate index
      var index = (int)(Time.time*fps);
      //Repeat when exhausting all cells
      index = index%(uvX*uvY);
      
      //Size of every cell
      var size = new Vector2 (1.0f/uvX, 1.0f/uvY);
      //split into horizontal and vertical index
      var uIndex = index%uvX;
      // Row index: with the default 4 by 2 sheet, index 5 gives column 1, row 1, so the offset is
      // (0.25, 0).
      var vIndex = index/uvX;
      //build offset
      //v coordinate is the bottom of the image in opengl so we need to invert.
      var offset = new Vector2 (uIndex*size.x, 1.0f-size.y-vIndex*size.y);
      // Eight cells at 24 fps loop about three times per second.
      renderer.material.SetTextureOffset ("_MainTex", offset);
      renderer.material.SetTextureScale ("_MainTex", size);
   }
}
