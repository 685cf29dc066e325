/*
 * Wraps the object around the play area. Once the bounds are set, a position past the left or
 * right edge jumps to the opposite edge, and the same happens vertically unless isDontLoopOnTop is
 * set. The horizontal bounds come from the main camera's viewport corners and the vertical ones
 * from two grid marker objects, padded by half a unit. Each wrap flags the sibling MoveThrow, if
 * there is one, as having looped. Update does nothing until WaitToSet finishes half a second after
 * Start.
 */
using UnityEngine;
using System.Collections;

public class AcrossScreen : MonoBehaviour 
{

	private Vector3 camEdgesLeftBottom; //Represent the distance of the screen from the center in units
	private Vector3 camEdgesRightTop; //Represent the distance of the screen from the center in units
	
	private bool isStarted = false;

	public bool isDontLoopOnTop = false;

	MoveThrow m_MoveThrow;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(WaitToSet());

		m_MoveThrow = GetComponent<MoveThrow>();
	}


	IEnumerator WaitToSet()
	{
		// The bounds are only read after this delay, and Update skips all wrapping until isStarted
		// is set below.
		yield return new WaitForSeconds(0.5f);
		
		camEdgesLeftBottom = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane));
		camEdgesRightTop = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));

		Vector3 GridMarkerTopRight = GameObject.Find("GridMarker_TopRight").transform.position;
		Vector3 GridMarkerBottomLeft = GameObject.Find("GridMarker_BotLeft").transform.position;

		// The vertical limits come from the markers, not the camera: a top marker at y 4 gives an
		// upper limit of 4.5.
		camEdgesRightTop = new Vector3(camEdgesRightTop.x, GridMarkerTopRight.y + 0.5f, camEdgesRightTop.z);
		camEdgesLeftBottom = new Vector3(camEdgesLeftBottom.x, GridMarkerBottomLeft.y - 0.5f, camEdgesLeftBottom.z);

		
		isStarted = true;

		// Objects on layer 8 are disabled once the bounds are set, so they never wrap.
		if(gameObject.layer == 8) //Dont move player layer
		{
			this.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{		
		if (!isStarted)
		{
			return;
		}
		
		if (transform.position.x < camEdgesLeftBottom.x)
		{
			if(m_MoveThrow != null)
			{
				m_MoveThrow.m_HasLooped = true;
			}

			// Only x is replaced, so the object keeps its height and depth when it wraps.
			transform.position = new Vector3(camEdgesRightTop.x, transform.position.y, transform.position.z);
		}
		
		if (transform.position.x > camEdgesRightTop.x)
		{
			if(m_MoveThrow != null)
			{
				m_MoveThrow.m_HasLooped = true;
			}

			transform.position = new Vector3(camEdgesLeftBottom.x, transform.position.y, transform.position.z);
		}


		if(!isDontLoopOnTop)
		{

			if (transform.position.y < camEdgesLeftBottom.y)
			{
				if(m_MoveThrow != null)
				{
					m_MoveThrow.m_HasLooped = true;
				}
				
				transform.position = new Vector3(transform.position.x, camEdgesRightTop.y, transform.position.z);
			}
			
			if (transform.position.y > camEdgesRightTop.y)
			{
				if(m_MoveThrow != null)
				{
					m_MoveThrow.m_HasLooped = true;
				}
				
				transform.position = new Vector3(transform.position.x, camEdgesLeftBottom.y, transform.position.z);
			}
		}
	}

	/// <summary>
	/// Removes only this component after half a second; the GameObject itself stays.
	/// </summary>
	public IEnumerator WaitAndDestroy ()
	{
		yield return new WaitForSeconds(0.5f);

		Destroy(GetComponent<AcrossScreen>());
		
	}
}
