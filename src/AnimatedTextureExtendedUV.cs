/*
 * Plays a flipbook animation from a sprite-sheet texture by moving the material's texture offset
 * and scale onto one grid cell per frame. OnEnable tells FramesEditor how many frames the grid
 * holds and resets it. Each Update then advances FramesEditor by the frame time and maps its
 * current frame index to a cell.
 */
using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour {
    
	public int colCount =  4;
	public int rowCount =  4;
    
	public int rowNumber;
	public int colNumber;
	
    public int totalCells = 4;
    private Vector2 offset;
    private float _time;
	
	public string TextureName = string.Empty;
	public TimeEditor FramesEditor;
    // Update is called once per frame
    void Update () {

	_time += Time.deltaTime;
	SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells);	
	
    }
	

	 void OnEnable()
    {
        FramesEditor.FramesCount = colCount * rowCount;
        FramesEditor.Reset();
    }
		
    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells)
    {
		FramesEditor.Update(Time.deltaTime);		
		int index = FramesEditor.CurFrameIndex;
 
        // Size of every cell
        float size_uv_X = 1.0f / colCount;
        float size_uv_Y = 1.0f / rowCount;
        Vector2 size    = new Vector2 ( size_uv_X, size_uv_Y );
 
        // split into horizontal and vertical index
        var uIndex = index % colCount;
        // Cells count left to right, then top to bottom: in a 4x4 grid, index 6 gives uIndex 2 and
        // vIndex 1.
        var vIndex = index / colCount;
 
        // build offset
		float offset_uv_x=(uIndex+colNumber)*size.x;
		// UV y grows upward, so row 0 is the top row. With size 0.25, rowNumber 0 and vIndex 1
		// this is 1 - 0.25 - 0.25 = 0.5. colNumber and rowNumber shift the whole grid by whole
		// cells.
		float offset_uv_y=1-size.y-(vIndex+rowNumber)*size.y;
		
        Vector2 offset = new Vector2 ( offset_uv_x, offset_uv_y);
     
	// An empty TextureName targets the _MainTex slot.
	if (TextureName == string.Empty)
		{
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", offset);
		GetComponent<Renderer>().material.SetTextureScale  ("_MainTex", size);
		}
		else{
		GetComponent<Renderer>().material.SetTextureOffset (TextureName, offset);
		GetComponent<Renderer>().material.SetTextureScale  (TextureName, size);
		}
    }        
}
