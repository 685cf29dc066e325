/*
 * Fits the camera's viewport rect to a centred 16:9 area, letterboxing or pillarboxing as needed,
 * then starts the grid when this is the main camera in a game scene.
 */
using UnityEngine;

public class CameraFixAspect : MonoBehaviour
{

public bool isGame;

// Use this for initialization
void Start()
{
	SetNewAspectRatio();
}

public void SetNewAspectRatio()
{
	float targetaspect = 16.0f / 9.0f;
	
	float windowaspect = (float)Screen.width / (float)Screen.height;
	
	// A 4:3 window gives 1.333 / 1.778 = 0.75, so the view is 75% of the height, offset 0.125 from
	// the bottom.
	float scaleheight = windowaspect / targetaspect;

	Camera camera = GetComponent<Camera>();
	
	// if scaled height is less than current height, add letterbox
	if (scaleheight < 1.0f)
	{  
		Rect rect = camera.rect;
		
		rect.width = 1.0f;
		rect.height = scaleheight;
		rect.x = 0.0f;
		rect.y = (1.0f - scaleheight) / 2.0f;
		
		camera.rect = rect;
	}
	else // add pillarbox
	{
		// A 21:9 window gives a scaleheight of about 1.31, so the width becomes about 0.76 of the
		// screen, centred with x about 0.12.
		float scalewidth = 1.0f / scaleheight;
		
		Rect rect = camera.rect;
		
		rect.width = scalewidth;
		rect.height = 1.0f;
		rect.x = (1.0f - scalewidth) / 2.0f;
		rect.y = 0.0f;
		
		camera.rect = rect;
	}

	if(!isGame)
	{
		return;
	}

	// Only the main camera starts the grid, so other cameras carrying this component don't start
	// it again.
	if(GetComponent<Camera>() == Camera.main)
	{
		Singleton<GridManager>.Instance.StartGrid();
	}
}

}
