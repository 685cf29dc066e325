/*
 * Maps a block tag to a prefab: the tag's index in tagsOfBlocks picks the same index in
 * specialBlocks.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialCubeManager : Singleton<SpecialCubeManager>
{
	public List<string> tagsOfBlocks = new List<string>();
	public List<GameObject> specialBlocks = new List<GameObject>();

	public GameObject GetSpecialBlock(string tagOfBlock){
		GameObject block = null;

		// An unknown tag gives null, as does a known tag with an empty slot.
		if( !tagsOfBlocks.Contains(tagOfBlock) ){
			return null;
		}
		

		 if(specialBlocks[tagsOfBlocks.IndexOf(tagOfBlock)] != null ){
		 	block = specialBlocks[tagsOfBlocks.IndexOf(tagOfBlock)];
		 }

		return block;
	}
}
