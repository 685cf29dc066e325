/*
 * Keeps a block registered on the shared grid while it is enabled: on enable it waits 0.1 seconds,
 * runs the cube's ExpressStart, then adds it at its position; on disable it removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssignToGridOnEnable : MonoBehaviour {
	GameObject block;
	CubeState _blockState;

	void Awake() {
		block = this.gameObject;
		_blockState = block.GetComponent<CubeState>();
	}
	
	void OnEnable() {
		StartCoroutine("WaitForInitialized");
	}

	void OnDisable() {
		DeactivateBlock();
	}

	void ActivateBlock() {
		_blockState.AddCubeToGrid(false, block.transform.position);
	}

	void DeactivateBlock() {
		Singleton<GridManager>.Instance.RemoveCubeOffGrid(_blockState);
	}
	IEnumerator WaitForInitialized() {
		yield return new WaitForSeconds(0.1f);
		_blockState.ExpressStart();
		ActivateBlock();	
	}
}
