/*
 * Derives from GridManager and adds only an empty constructor.
 */
using UnityEngine;

public class PushBlocks :  GridManager{
	
	public PushBlocks(){
		
	}
	
}
