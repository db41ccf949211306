/*
 * Stores a rectangle and arms a one-shot draw flag for subclasses. Their render methods hide this
 * empty one, so a call through a base reference does nothing.
 */
using UnityEngine;

public class CPrimitiveShape : MonoBehaviour
{
	protected bool draw=false;
	protected Rect	rect;
	
	public void createShape(Rect r)
	{
		rect=r;
		draw=true;
	}
	
	public void render()
	{
		
	}
}
