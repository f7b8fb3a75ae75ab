/*
 * Draws texture through the immediate-mode GUI at size, centred on the screen's bottom middle,
 * rotated by angle degrees around its own centre.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotatableGuiItem : MonoBehaviour 
{
	public Texture2D texture;
	public Vector2 size = new Vector2(128.0f, 128.0f);
	public float angle;
	
	private Vector2 pos = new Vector2(0.0f, 0.0f);
	private Rect rect;
	private Vector2 pivot;
	
	// Use this for initialization
	void Start () 
	{
		UpdateSettings();
	}
	
	void UpdateSettings()
	{
		// GUI y grows downward, so Screen.height is the bottom edge; placement is computed once in
		// Start.
		pos = new Vector2(Screen.width/2, Screen.height);
		rect = new Rect(pos.x-size.x*0.5f, pos.y-size.y*0.5f, size.x, size.y);
		pivot = new Vector2(rect.xMin + rect.width*0.5f, rect.yMin + rect.height*0.5f);
	}
	
	void OnGUI()
	{
		// Rotation alters GUI.matrix, so it is saved and restored to keep later GUI drawing
		// unrotated.
		Matrix4x4 matrixBackup = GUI.matrix;
		GUIUtility.RotateAroundPivot(angle, pivot);
		GUI.DrawTexture(rect, texture);
		GUI.matrix = matrixBackup;
	}
}
