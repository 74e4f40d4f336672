/*
 * Runs the same grid flipbook as AnimatedTextureExtendedUV, but the frame comes from the global
 * clock and the result goes to the material's _BumpMap slot.
 */
using UnityEngine;

public class AnimatedTextureExtendedUV_N : MonoBehaviour {
    
	public int colCount =  4;
	public int rowCount =  4;
    
	public int rowNumber;
	public int colNumber;
	
    public int totalCells = 4;
    
    public int fps = 10;
    private Vector2 offset;
	
    // Update is called once per frame
    void Update () {

        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
		
    }


    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells,  int fps)
    {
    
		// The index is the number of whole frames elapsed since startup, wrapped by totalCells,
		// which must be positive. At Time.time 1.25 and fps 10 it is 12 % 4 = 0. Indices of
		// colCount*rowCount or more land on rows beyond the grid.
		int index = (int)(Time.time * fps);
      	index = index % totalCells;
 
        // Size of every cell
        float size_uv_X = 1.0f / colCount;
        float size_uv_Y = 1.0f / rowCount;
        Vector2 size = new Vector2 ( size_uv_X, size_uv_Y );
 
        // split into horizontal and vertical index
        var uIndex = index % colCount;
        var vIndex = index / colCount;
 
        // build offset
		float offset_uv_x=(uIndex+colNumber)*size.x;
		float offset_uv_y=1-size.y-(vIndex+rowNumber)*size.y;
		
        Vector2 offset = new Vector2 ( offset_uv_x, offset_uv_y);
     
        GetComponent<Renderer>().material.SetTextureOffset ("_BumpMap", offset);
        GetComponent<Renderer>().material.SetTextureScale  ("_BumpMap", size);
    }        
}
