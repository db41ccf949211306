/*
 * Draws a red line once after createShape arms it, using Unity's immediate-mode GL in pixel
 * coordinates, then clears the flag so it waits for the next createShape.
 */
using UnityEngine;

public class CLine : CPrimitiveShape
{
	
	private int lineWidth=15;
	
	public new void render()
	{
		if(draw==false)
			return;

		Material mat=new Material(Shader.Find(" Glossy"));
		
		GL.PushMatrix();
		mat.SetPass(0);
		GL.LoadPixelMatrix();
		
		GL.Color(Color.red);
		GL.Begin(GL.LINES);

			// Thickness comes from drawing lineWidth lines, each shifted one pixel right;
			// rect.width and rect.height are used as the end point's coordinates, not as a size.
			for(int i=0; i<lineWidth;i++)
			{
				GL.Vertex3(rect.x+i, rect.y,0);
				GL.Vertex3(rect.width+i,rect.height,0);
			}
		GL.End();
		
		GL.PopMatrix();
		Destroy(mat);
		
		
		draw=false;
	}
	
}
