/*
 * Draws a filled rectangle once after createShape arms it, using GL quads in pixel coordinates,
 * then clears the flag.
 */
using UnityEngine;

public class CSquare : CPrimitiveShape
{
	public new void render()
	{
		if(draw==false)
			return;

		Material mat=new Material(Shader.Find(" Glossy"));

		GL.PushMatrix();
		mat.SetPass(0);
		
		GL.LoadPixelMatrix();
		
		GL.Begin(GL.QUADS);
		// The corners go right-bottom, left-bottom, left-top, right-top. Pixel coordinates here
		// have y increasing upward.
		GL.Vertex3(rect.x+rect.width, rect.y,0);
		GL.Vertex3(rect.x, rect.y,0);
		GL.Vertex3(rect.x,rect.y+rect.height,0);
		GL.Vertex3(rect.x+rect.width,rect.y+rect.height,0);
		GL.End();
		GL.PopMatrix();
		Destroy(mat);
		
		draw=false;
	}
} 
