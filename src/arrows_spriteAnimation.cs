using UnityEngine;

[System.Serializable]
public class arrows_spriteAnimation :MonoBehaviour
{
	public int uvAnimationTileX = 4; //Here you can place the number of columns of your sheet
	public int uvAnimationTileY = 4; //Here you can place the number of rows of your sheet
	public float framesPerSecond = 10.0f; //Set the speed of the animation
 
	void Update()
	{
	    // The frame number keeps growing with time. The modulo wraps it, so with a 4x4 sheet at 10
	    // fps the cycle repeats every 1.6 s.
	    int index = (int)(Time.time * framesPerSecond); //Repeat when exhausting all cells  
	    index = index % (uvAnimationTileX * uvAnimationTileY); //Size of grid  
	  	    	    
	    //Split image into units depending on the tiles you had
	    Vector2 size =  new Vector2((float)1 / uvAnimationTileX, (float)1 / uvAnimationTileY);
 	    
	    //Split into horizontal and vertical index  
	    int uIndex = index % uvAnimationTileX;
	    // Frames advance left to right and then row by row.
	    int vIndex = index / uvAnimationTileX;
	 
	    //Build Offset
	    //v coordinate is the bottom of the image in opengl so we need to invert.
	    Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);
	 
		renderer.material.SetTextureOffset ("_MainTex", offset); //update offset on material
		renderer.material.SetTextureScale ("_MainTex", size); //update size on material
	}
}
