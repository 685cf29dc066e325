using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Rewired;

/// <summary>
/// Processes one queued cube per frame: flood-fills same-tag neighbours, then closes, merges,
/// steals or cancels combos and pushes the result.
/// </summary>
public class CheckAdjacentManager : Singleton<CheckAdjacentManager> {

	public List<CubeState> CubesToTestMatch = new List<CubeState>();
	private HashSet<CubeState> cubeMatch = new HashSet<CubeState>();
	public HashSet<ComboMain> comboConnectedTo = new HashSet<ComboMain>();
	private List<CubeState> listUnchecked = new List<CubeState>();
	public  bool isActive = true;
	private bool linkToComboOfSameType = false;
	public bool isSkipCloseCombo = false;

	private HashSet<HashSet<CubeState>> futureCombos = new HashSet<HashSet<CubeState>>();
	private HashSet<HashSet<CubeState>> futureCombosConnected = new HashSet<HashSet<CubeState>>();

	void Update () {
		// Only the head of the queue is handled each frame, and nothing is processed between
		// rounds or while inactive.
		if (CubesToTestMatch.Count > 0 && !Singleton<RoundEndManager>.Instance.isBetweenRound && isActive) {

			// Solidified cubes are dropped unprocessed; the fill also treats them as walls.
			if(CubesToTestMatch[0].tag == "Solidified"){
				CubesToTestMatch.RemoveAt(0);
				return;
			}
			
			// Per-test state is reset here because CheckAdjacent accumulates into these fields
			// rather than returning results.
			cubeMatch.Clear();
			comboConnectedTo.Clear();
			linkToComboOfSameType = false;

			Vector3 pos = CubesToTestMatch[0].truePosition;
			HashSet<Vector3> PointCheck = new HashSet<Vector3>();
			
			CheckAdjacent(pos.x , pos.y , CubesToTestMatch[0].transform.tag , Vector3.zero , PointCheck);

			CubeEffect effect = CubesToTestMatch[0].GetComponent<CubeEffect>();
			if(effect){
				SpecialEffect(effect);
			}else{
				AnalyzeResults();
			}
			// Removal comes last because AnalyzeResults and everything it calls read
			// CubesToTestMatch[0] as the activating cube.
			CubesToTestMatch.RemoveAt(0);

		}

	}

	/// <summary>
	/// Hands every connected combo to the activating player and restarts its timer before the
	/// effect runs on them.
	/// </summary>
	void SpecialEffect( CubeEffect effect){

		foreach( ComboMain combo in comboConnectedTo){ // "steal" combo
			combo.ChangeOwnerShipOfCombo(CubesToTestMatch[0].playerWhoActivated);
			Singleton<ComboManager>.Instance.SetComboTimer( combo );
		}

		effect.ActivateEffect(comboConnectedTo);



	}

	/// <summary>
	/// Merges every connected combo and the new match into mainComboMainRef, makes all its cubes
	/// match the activating cube's ownership data, then ends it as closed.
	/// </summary>
	void CloseCombo( ComboMain mainComboMainRef){

		// add new cube 
		mainComboMainRef.cubesInCombo.Add( CubesToTestMatch[0] );
		mainComboMainRef.truePositionOfAllCubes.Add( CubesToTestMatch[0].truePosition );

		// fuse combo
		foreach( ComboMain combo in comboConnectedTo){
			// The main combo is itself in comboConnectedTo, so it is skipped to avoid destroying
			// the survivor.
			if( combo != mainComboMainRef ){
				// add cubes of other combo to fuse to the main
				mainComboMainRef.cubesInCombo.UnionWith( combo.cubesInCombo );

				//remove combo used to fuse
				Singleton<ComboManager>.Instance.listOfActiveCombos.Remove(combo);

				            Destroy( combo.visualComboTimerRef.timerObject.gameObject ); //destroy visual timer
				            Destroy( combo.gameObject ); //destroy combo

			}

		}

		//add the cubes matched
		mainComboMainRef.cubesInCombo.UnionWith ( cubeMatch );


		// playerWinning is 1-based; player 1 reads playerColors[0].
		Color color = Singleton<PlayerColorsManager>.Instance.playerColors[ CubesToTestMatch[0].lastBlockAddedRef.playerWinning - 1 ].playerColorSat;

		foreach(CubeState cube in mainComboMainRef.cubesInCombo){
			cube.lastBlockAddedRef.addedByPlayer = CubesToTestMatch[0].lastBlockAddedRef.addedByPlayer;
			cube.lastBlockAddedRef.playerWinning = CubesToTestMatch[0].lastBlockAddedRef.playerWinning;
			cube.lastBlockAddedRef.direction = CubesToTestMatch[0].lastBlockAddedRef.direction;
			// Stamped just before the activating cube's time, so the activating cube always counts
			// as the most recent touch; its own time is kept.
			if( cube != CubesToTestMatch[0] ){
				cube.lastBlockAddedRef.timeItTouched = CubesToTestMatch[0].lastBlockAddedRef.timeItTouched - .001f;
			}
			cube.SetInCombo( color , mainComboMainRef );
		}

		Singleton<ComboManager>.Instance.RegisterAllCubePos( mainComboMainRef ) ;

		Singleton<ComboManager>.Instance.EndCombo( mainComboMainRef , true );

	}

	void AnalyzeResults(){

		Singleton<SoundManager>.Instance.StartSound( Singleton<SoundManager>.Instance.BulletSound , false );

		// A match is three or more same-tag cubes, or any same-tag contact with an active combo,
		// even with one cube.
		if( cubeMatch.Count > 2  || linkToComboOfSameType ){ // if a match is created

			if( Singleton<GameModeManager>.Instance.isSinglePlayer ){ // if the game mode is single player
	 			Singleton<SinglePlayerManager>.Instance.BlockAdded();
				Singleton<PlayerStats>.Instance.playersStats[ CubesToTestMatch[0].playerWhoActivated - 1 ].BlockAddedToCombo ++;
			}

			// A match shakes harder (.4) than a miss (.1).
			Singleton<CameraShakeManager>.Instance.StartCameraShake( .1f , .4f , CubesToTestMatch[0].direction );

			
			HashSet<CubeState> cubesToCheckAfterPush = new HashSet<CubeState>();
			cubesToCheckAfterPush.UnionWith(cubeMatch);


			// or close a combo
			ComboMain mainCombo = null; // the CLOSE COMBO
			// Closing is tried only when the activating cube sits on one of a connected combo's
			// end targets; that combo becomes the survivor.
			if(!isSkipCloseCombo){
				foreach( ComboMain combo in comboConnectedTo){ // for all the combo connected

					if( mainCombo == null ){ // the main combo
						mainCombo = combo;
					}

					if( combo.positionOfTargetToEndCombo.Contains( CubesToTestMatch[0].truePosition ) ){ // if a combo is ending
						bool isAbortCombo = false;

						// Outside everybody-combo mode only the combo's owner can close it; in
						// that mode anyone can, and a different player also earns a steal.
						if(!Singleton<GameModeManager>.Instance.isEveryBodyCombo ){
							if( CubesToTestMatch[0].playerWhoActivated != combo.playerWinning ){ // if the player as not activated the combo
								isAbortCombo = true;
							}
						}else{
							if( CubesToTestMatch[0].playerWhoActivated != combo.playerWinning ){ // add steal
								Singleton<PlayerStats>.Instance.playersStats[ CubesToTestMatch[0].playerWhoActivated - 1].Steal ++;
							}
							combo.playerWinning = CubesToTestMatch[0].playerWhoActivated;
						}

						// allow for end Coombo Effect
						if( !isAbortCombo ){
							CloseCombo( combo );
							// CloseCombo has already merged, destroyed and ended the combos, so
							// the push path below must not run.
							return; // close the combo deletes all other treatments, return to not treate
						}// end abort combo
					}// end end combo

				} // end for all combo

			}
			
			bool isStealCombo = false;
			int player = CubesToTestMatch[0].playerWhoActivated;
			foreach( ComboMain combo in comboConnectedTo){
				// One steal is counted per activation, however many foreign combos are touched.
				if( combo.lastBlockAdded.playerWinning != player ){ //add steal perks
					isStealCombo = true ;
				}
				cubesToCheckAfterPush.UnionWith(combo.cubesInCombo);
			}

			//since its a steal call it and add a steal in the stats
			if( isStealCombo ){ 
				Singleton<PlayerStats>.Instance.playersStats[ player - 1].Steal ++;
			};


			// Connected combos are killed before the push so their cubes can be regrouped by the
			// post-push check.
			if( cubesToCheckAfterPush.Count > 0 ){
				
			// kill  combos to update the new state of the grid
			Singleton<ComboManager>.Instance.KillCombos( comboConnectedTo );

			LastBlockAddedProprieties lastAddedPropreties = CubesToTestMatch[0].GetComponent<LastBlockAddedProprieties>();

		 	foreach(CubeState cube in cubesToCheckAfterPush){

				// -1 marks no earlier owner; only then is the activating cube's owner copied into
				// playerWinningBefore.
				if(cube.lastBlockAddedRef.playerWinningBefore != -1) {
					cube.lastBlockAddedRef.playerWinningBefore =  cube.lastBlockAddedRef.playerWinning;
				}else{
					cube.lastBlockAddedRef.playerWinningBefore = lastAddedPropreties.playerWinning;
				}

				cube.lastBlockAddedRef.addedByPlayer = lastAddedPropreties.addedByPlayer;
				cube.lastBlockAddedRef.playerWinning = lastAddedPropreties.playerWinning;
				cube.lastBlockAddedRef.direction = lastAddedPropreties.direction;
				cube.lastBlockAddedRef.timeItTouched = lastAddedPropreties.timeItTouched - .001f;
			}





			// push blocks
			Singleton<PushBlockManager>.Instance.PushBlock( CubesToTestMatch[0].direction , cubesToCheckAfterPush );
			// Pushing moves cubes, so groups are rebuilt from the pushed set.
			CheckAdjacentAfterPush(cubesToCheckAfterPush);
			}// end  if CubesToCheck > 0

			
		}else{ // no Match
	
			//rumble player
			if (CubesToTestMatch[0].playerWhoActivated - 1 >= 0){
				int playerInt = Singleton<PlayerManager>.Instance.playersInstance[CubesToTestMatch[0].playerWhoActivated - 1].gameObject.GetComponent<CustomController>().playerInt;
				Player player = Singleton<PlayerManager>.Instance.playersInstance[CubesToTestMatch[0].playerWhoActivated - 1].gameObject.GetComponent<CustomController>()._playerObject;
				Singleton<RumbleManager>.Instance.StartVibrate( player , .3f , .1f , true ); // rumble the input star
			}
			
			Singleton<CameraShakeManager>.Instance.StartCameraShake( .1f , .1f , CubesToTestMatch[0].direction );
			
			CancelMatch( cubeMatch);
		}

	}

	/// <summary>
	/// Regroups cubes after a push into future combos, merging groups that touch, then creates one
	/// combo per group.
	/// </summary>
	public void CheckAdjacentAfterPush(HashSet<CubeState> cubeToCheck ){

		listUnchecked = new List<CubeState>();
		HashSet<Vector3> PointCheck = new HashSet<Vector3>();
		comboConnectedTo = new HashSet<ComboMain>();
		futureCombos = new HashSet<HashSet<CubeState>>();
		cubeMatch = new HashSet<CubeState>();

		listUnchecked = cubeToCheck.ToList();
		int cpt = 0;

		// The 35-pass cap stops the loop if the head cube is never removed, for example when a
		// match under three finds cubes but none hit listUnchecked.
		while( listUnchecked.Count > 0 && cpt < 35){ // while there is "unChecked Cube" 
			cpt ++;
			linkToComboOfSameType = false;
			comboConnectedTo = new HashSet<ComboMain>();
			HashSet<CubeState> futureCombo = new HashSet<CubeState>();
			comboConnectedTo = new HashSet<ComboMain>();
			cubeMatch = new HashSet<CubeState>();
			futureCombosConnected = new HashSet<HashSet<CubeState>>();

			Vector3 pos = listUnchecked[0].truePosition;
			string type = listUnchecked[0].tag;

			PointCheck.Clear();
				
			// CHECK ADJACENT FOR GROUP AFTER PUSH
			CheckAdjacentForUnity(  pos.x,  pos.y,  Vector3.zero , type , PointCheck  );
			
			// is it a "combo match"?
			if( cubeMatch.Count > 2 || linkToComboOfSameType ){

				// prepare the future combo
				futureCombo.UnionWith(cubeMatch);

				// for all the combo connected, combine
				foreach(ComboMain combo in comboConnectedTo){
					futureCombo.UnionWith(combo.cubesInCombo);
				}


				// kill FUTURE COMBOS
				Singleton<ComboManager>.Instance.KillCombos( comboConnectedTo );

				// for all the groups connected together
				if(futureCombosConnected.Count > 0){

					// Groups touched by this fill are folded into the new one and removed, so each
					// cube ends up in only one future combo.
					foreach( HashSet<CubeState> cubeList in futureCombosConnected){
						futureCombo.UnionWith(cubeList);
						futureCombos.Remove(cubeList);
					}

				}

						
				futureCombos.Add(futureCombo);



			}else{ // if no combo, reset

				//actually reset the cube to cancel the pont taken
				foreach(CubeState cube in cubeMatch){
					cube.ResetToViringCube();
				}

				//or remove it from list if single/no match
				if(cubeMatch.Count < 1 ){
					listUnchecked[0].ResetToViringCube();
					listUnchecked.RemoveAt(0);
				}

			}// end no combo

		} // end while
		//create combo in Each category in the future combo list..


		if( futureCombos.Count > 0 ){ // if there is a combo 


			// find if it's the last block added

			if( !CubesToTestMatch[0].gameObject.GetComponent<LastBlockAddedProprieties>()){ // if it's not the las added block, fake it
				CubesToTestMatch[0].gameObject.AddComponent<LastBlockAddedProprieties>();
			}

			LastBlockAddedProprieties NewLastBlockAddedProp = CubesToTestMatch[0].gameObject.GetComponent<LastBlockAddedProprieties>();


			//fake live combo
			foreach( HashSet<CubeState> futureCombo in futureCombos){
				
				bool foundComboCube = false;
				if( futureCombo.Contains( CubesToTestMatch[0] )){ // if the combo contain the cube to test
						foundComboCube = true;

						Singleton<ComboManager>.Instance.CreateCombo( futureCombo , NewLastBlockAddedProp ); 	
				}

				// Groups without the activating cube borrow one of their own cubes as owner
				// record, copying the activating cube's player, direction and time.
				if( !foundComboCube ){ // if we found the original cube to asssign, else it's not important information (OUT OF BOUNDS EXCEPTION)

					CubeState firstCubeInCombo = null;
					foreach(CubeState currentCube in futureCombo){ // look for a random cube in the combo
						firstCubeInCombo = currentCube;
						break; // get the first random cube
					}

					if( !firstCubeInCombo.GetComponent<LastBlockAddedProprieties>()){ // if it's not the las added block, fake it
						firstCubeInCombo.gameObject.AddComponent<LastBlockAddedProprieties>();
					}
					LastBlockAddedProprieties BlockAddedProp = firstCubeInCombo.gameObject.GetComponent<LastBlockAddedProprieties>();
					
					BlockAddedProp.addedByPlayer = false;

					if(BlockAddedProp.playerWinningBefore != -1) {
						BlockAddedProp.playerWinningBefore =  BlockAddedProp.playerWinning;
					}else{
						BlockAddedProp.playerWinningBefore = NewLastBlockAddedProp.playerWinning;
					}

					BlockAddedProp.playerWinning = NewLastBlockAddedProp.playerWinning;
					BlockAddedProp.direction = NewLastBlockAddedProp.direction;
					BlockAddedProp.timeItTouched = NewLastBlockAddedProp.timeItTouched;


					firstCubeInCombo.lastBlockAddedRef = BlockAddedProp;

					Singleton<ComboManager>.Instance.CreateCombo( futureCombo , BlockAddedProp );


				}//end fake live combo

			}


		}


	
	}

	void CancelMatch( HashSet<CubeState> cubeMatchToCancel){
		foreach( CubeState cube in cubeMatchToCancel){
			cube.playerWhoActivated = 0;
			cube.isActive = true;
			cube.isInCombo = false;
		}
	}


	/// <summary>
	/// Recursive four-way flood fill from (x, y) over cubes tagged tagToCheck; PointVerified stops
	/// revisits and dirToNotRecheck skips the step back.
	/// </summary>
	void CheckAdjacent( float x , float y , string tagToCheck , Vector3 dirToNotRecheck , HashSet<Vector3> PointVerified ){

		// Positions are normalised by the grid first so wrapped or clamped points share a visited
		// key.
		Vector3 pos = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid ( new Vector3 (x, y, 0f) );

		if (PointVerified.Contains(pos) ) {
			return;
		}else{
			PointVerified.Add(pos);
		}


		// not checked
		GridPoint gridPointInfo = Singleton<GridManager>.Instance.gridPoints[pos]; ///find the gridInfo thanks to the pos
		
		
		
		CubeState firstCube = gridPointInfo.CubeItContains;
		

			// No cube Here?
		if (firstCube == null) {
			return;
		}

		if (firstCube.CompareTag("Solidified")) {
			return;
		}

			
		if (firstCube != null) {
			
			if (firstCube.transform.tag == tagToCheck) { // math
				#region

					// Matched cubes are marked inactive here; CancelMatch reactivates them when no
					// match forms.
					firstCube.isActive = false;
					cubeMatch.Add(firstCube);

					
					if(dirToNotRecheck != Vector3.left){
						CheckAdjacent( pos.x - 1 , pos.y , tagToCheck , Vector3.right , PointVerified );
					}
					
					if(dirToNotRecheck != Vector3.right){
						CheckAdjacent( pos.x + 1 , pos.y , tagToCheck , Vector3.left , PointVerified );
					}
					
					if(dirToNotRecheck != Vector3.down){
						CheckAdjacent( pos.x , pos.y - 1 , tagToCheck , Vector3.up , PointVerified );
					}
					
					if(dirToNotRecheck != Vector3.up){
						CheckAdjacent( pos.x , pos.y + 1 , tagToCheck , Vector3.down , PointVerified );
					}
					#endregion



				
				
				
			}// end match
			
			
			
			// "combo Point" OR "if lastblockcreateacombo"
			if (firstCube.hisCombo != null && firstCube.hisCombo.isActive ) {
				#region


				if (firstCube.transform.tag == tagToCheck) { // math

					linkToComboOfSameType = true;

				}
				
				
				
				// if not allready in "comboConnectedTo" -> Add..
				if( !comboConnectedTo.Contains( firstCube.hisCombo ) && firstCube.hisCombo.isActive ){
					comboConnectedTo.Add(firstCube.hisCombo);
				}
				
				#endregion
			} // end combo
			
		} // end cube presence
		
		
	}
	
	/// <summary>
	/// Variant used after a push: also joins groups already collected in futureCombos and removes
	/// visited cubes from listUnchecked.
	/// </summary>
	void CheckAdjacentForUnity(float x, float y,	 Vector3 dirToNotRecheck      , string tagToCheck , HashSet<Vector3> PointVerified){
		#region
		
		Vector3 pos = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid ( new Vector3 (x, y, 0f) );
		
		if (PointVerified.Contains(pos) == true) {
			return;
		}else{
			PointVerified.Add(pos);
		}
		
		
		// not checked

		GridPoint gridPointInfo;
		 	
		// Unlike CheckAdjacent, a point missing from the grid is logged and skipped instead of
		// throwing.
		if( Singleton<GridManager>.Instance.gridPoints.TryGetValue(pos, out gridPointInfo) ){}else{
			Debug.LogError("a point out of grid was checked");
			return;
		}
		

		CubeState currentCube = Singleton<GridManager>.Instance.gridPoints[pos].CubeItContains; ///find the gridInfo thanks to the pos
		
		
		
		// No cube Here?
		if (currentCube == null) {
			return;
		}
		
		if (currentCube.CompareTag("Solidified")) {
			return;
		}


		// is a cube
		foreach (HashSet<CubeState> list in futureCombos ){ // for all the combo already added

			if( list.Contains(currentCube) ){ //if the future combo contain the cube
				
				if(currentCube.tag == tagToCheck) { // mmatch
					linkToComboOfSameType = true;											
				}	

				futureCombosConnected.Add(list);

				if( listUnchecked.Contains(currentCube)){
					listUnchecked.Remove(currentCube);
				}

				
				// A cube already in a future combo links to that group and stops there, so its
				// group is not filled again.
				return;// end treatment
			}

		}


		// is a combo
		if( currentCube.hisCombo != null ){
			if( !comboConnectedTo.Contains( currentCube.hisCombo ) && currentCube.hisCombo.isActive ){ // if no combo
				
				if(currentCube.tag == tagToCheck) { // mmatch
					linkToComboOfSameType = true;											
				}
				
				comboConnectedTo.Add(currentCube.hisCombo);
				
			}else{ return; } // if any combo and not same type, return
		} // end if combo

		//no match
		if( currentCube.tag == tagToCheck ){//is match
			// nothing special need to be done
							//mark it as checked to not be rechecked
				cubeMatch.Add(currentCube);
			
			}else{ // no match
				return;
			}// end match

				if(listUnchecked.Contains(currentCube)){
					listUnchecked.Remove(currentCube);
				}				

									
									
				
				
				
		if(dirToNotRecheck != Vector3.left){
			CheckAdjacentForUnity( x-1 , y , Vector3.right , tagToCheck , PointVerified );
		}
		
		if(dirToNotRecheck != Vector3.right){
			CheckAdjacentForUnity( x+1 , y , Vector3.left , tagToCheck , PointVerified );
		}
		
		if(dirToNotRecheck != Vector3.down){
			CheckAdjacentForUnity( x , y-1 , Vector3.up , tagToCheck , PointVerified  );
		}
		
		if(dirToNotRecheck != Vector3.up){
			CheckAdjacentForUnity( x , y+1 , Vector3.down , tagToCheck , PointVerified  );
		}
		
		#endregion
	}
	
	public void GetGroupUnityForCombo(HashSet<CubeState> cubes){


		
	}



}
