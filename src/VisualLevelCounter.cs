/*
 * Shows level progress as a grid of lights. Counter is a single light that switches between two
 * colors and pulses its scale when turned on. VisualLevelCounter builds a row-by-column grid of
 * Counters and lights them one at a time, 0.1 s apart, until the target count is reached.
 * CounterAdd sets that target and restarts the lighting chain. ActivatedCounter persists between
 * calls, so lights that are already on are not animated again until Reset turns every light off
 * and zeroes both counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Counter : MonoBehaviour 
{
	SpriteRenderer sprite;
	public Color OnColor = Color.red;
	public Color OffColor = Color.black;

	Vector3 startSize;
	
	void Start () 
	{
		startSize = transform.localScale;

		sprite = GetComponent<SpriteRenderer>();
		sprite.color = OffColor;
	}

	public void TurnOn()
	{
		sprite.color = OnColor;

		iTween.ScaleTo(gameObject, iTween.Hash("time", 0.1f, "scale", startSize * 1.5f, "easetype", iTween.EaseType.easeOutBounce));
		// Delayed by the first tween's 0.1 s, so the light grows to 1.5 times its start size and
		// then shrinks back.
		iTween.ScaleTo(gameObject, iTween.Hash("time", 0.1f, "scale", startSize, "easetype", iTween.EaseType.linear, "delay", 0.1f));
	}

	public void TurnOff()
	{
		sprite.color = OffColor;
	}
}


public class VisualLevelCounter : MonoBehaviour 
{
	internal int CurrentBlockOn;
	internal int ActivatedCounter;

	List<Counter> counters = new List<Counter>();

	public GameObject counterPrefab;

	/// <summary>
	/// x is the number of rows and y the number of columns; a 2 by 3 call makes six lights, filled
	/// row by row, with each row placed lower, spaced at 0.7 times the prefab's x scale.
	/// </summary>
	public void SetCounters(Vector2 rowColumn)
	{
		int row = (int)rowColumn.x;
		int column = (int)rowColumn.y;

		if(counters.Count > 0)
		{
			for (int i =0; i < counters.Count; i++) 
			{
				Destroy(counters[i].gameObject);		
			}

			counters.Clear();
		}

		for (int i = 0; i < row; i++) 
		{
			for (int j = 0; j < column; j++) 
			{
				var counterObject = Instantiate(counterPrefab, transform.position, Quaternion.identity) as GameObject;
				counterObject.transform.parent = transform;

				counterObject.transform.localPosition = new Vector3(j * counterObject.transform.localScale.x * 0.7f , - i * counterObject.transform.localScale.x * 0.7f ,0);

				counters.Add(counterObject.GetComponent<Counter>()); 
			}
		}
	}
		
	public void CounterAdd(int currentBlocks)
	{
		CurrentBlockOn = currentBlocks;

		StopCoroutine("AnimateCounters");
		// Restarting by name stops any running chain, so only one chain advances ActivatedCounter;
		// e.g. with 2 lit, CounterAdd(5) lights indexes 2, 3 and 4.
		StartCoroutine("AnimateCounters");
	}

	IEnumerator AnimateCounters()
	{
		// Stops once the count is reached or every light of the grid is on.
		if(ActivatedCounter >= CurrentBlockOn || ActivatedCounter >= counters.Count)
		{
			yield break;
		}
		counters[ActivatedCounter].TurnOn();
		ActivatedCounter ++;
		yield return new WaitForSeconds(0.1f);

		if(ActivatedCounter < CurrentBlockOn)
		{
			// Chains by starting a new instance under the same name, so
			// StopCoroutine("AnimateCounters") can still halt it; lowering the target never turns
			// lights off.
			StartCoroutine("AnimateCounters");
		}
	}

	public void Reset()
	{
		StopCoroutine("AnimateCounters");

		for (int i = 0; i < counters.Count; i++) 
		{
			counters[i].TurnOff();		
		}

		ActivatedCounter = 0;
		CurrentBlockOn = 0;
	}
}
