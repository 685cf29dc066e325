/*
 * Plays the closing effects for a finished combo. StartEndCombo must run first, because it stores
 * the combo and the winner's player object and two colors that the coroutines read. It then starts
 * the line flash, zeroes each cube visual's rotation and starts FlashBlock. FlashBlock shows the
 * cubes in the winner's saturated color, then spawns a particle burst on each cube and restores
 * the normal sprite. It then recolors the set with the base color, triggers pickups and asks the
 * monster generator for a monster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class ComboFX : MonoBehaviour
{
	GameObject playerWhoWon;
	Color playerWhoWonColor;
	Color playerWhoWonColorBase;
	ComboMain comboToAffect;

	/// <summary>
	/// Stopping by name only affects coroutines started with a string name; FlashBlock is started
	/// that way.
	/// </summary>
	public void StopAllFX(){
		StopCoroutine("FXMultiple");
		StopCoroutine("FlashBlock");
	}

	public void StartEndCombo( ComboMain comboToAffectRef ){
		
		comboToAffect = comboToAffectRef;
		
		// stocks value needed for effects
		playerWhoWon = Singleton<PlayerManager>.Instance.playersInstance[comboToAffect.playerWinning - 1];
		playerWhoWonColor = Singleton<PlayerColorsManager>.Instance.playerColors[ comboToAffect.playerWinning - 1].playerColorSat;
		playerWhoWonColorBase = Singleton<PlayerColorsManager>.Instance.playerColors[ comboToAffect.playerWinning - 1 ].playerColorBase;
		

		AnimateLineToPlayer( comboToAffect);
		
		// reset rotation to allow an effect
		foreach( CubeState cube in comboToAffectRef.cubesInCombo ){
			// Every cube visual faces the same zero rotation before the flash animation plays.
			cube.CubeVisual.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
		
		// Fx that makes the cube turn into character
		StartCoroutine( "FlashBlock", 7);

	}
	/// <summary>
	/// Plays the shared winning particles at the combo's average position, at z -2, only when the
	/// combo's owner is the score leader.
	/// </summary>
	void SeeIfPlayerWon (){ //not used!
		if( comboToAffect.playerWinning == Singleton<ScoreManager>.Instance.winner){
			
			ParticleSystem winningEffect = Singleton<ComboFxManager>.Instance.WinningComboParticles;
			
			winningEffect.transform.position = new Vector3( comboToAffect.GetAverage().x , comboToAffect.GetAverage().y , -2f ); //put the effect on the combo
			
			winningEffect.Play();//start
			
			StopCoroutine("FXMultiple");
		}
	} //end/not used

	IEnumerator FlashBlock(int flashNumber) {

		

		// set position in front of the camera
		foreach(CubeState cube in comboToAffect.cubesInCombo){
			cube.isBlack = true;
			
				cube.cubeAnimationManagerRef.colorToShow = playerWhoWonColor;
				cube.cubeAnimationManagerRef.harcodecolor = true;
				cube.cubeAnimationManagerRef.SwitchAnim( "ComboClosed" , Singleton<ComboFxManager>.Instance.BlankCubeBig) ;
		}

		// The wait scales with flashNumber: 7 gives 0.7 seconds.
		yield return new WaitForSeconds ( .1f *  flashNumber);


		//end animations
		foreach(CubeState cube in comboToAffect.cubesInCombo){

			//Instatiat transform fx
			GameObject fxMonsterTransform = Instantiate( Singleton<FXManager>.Instance.MonsterTransformFx  , Vector3.zero , Quaternion.identity ) as GameObject;
			ParticleSystem fxMonster = fxMonsterTransform.GetComponent<ParticleSystem>();
			
			// assign color and pos
			fxMonster.startColor = playerWhoWonColor;
			fxMonster.transform.position = cube.truePosition;
			
			// play and delete
			fxMonster.Play();
			// Each burst object is destroyed 2 seconds after it is spawned.
			Destroy( fxMonsterTransform, 2f );


			cube.isBlack = false;
			cube.cubeAnimationManagerRef.SwitchAnim( "New State" , Singleton<ComboFxManager>.Instance.BlankCubeNormalSize);

			cube.thisSpriteRenderer.sortingOrder = 2;
		}

		Color playerColorTonedDown = playerWhoWonColorBase;

		// sprites
		Singleton<SetCubeAtStartTemp>.Instance.ChangeCubesMonsterIntoBlack.ChangeSetOfCube( comboToAffect.cubesInCombo , playerColorTonedDown);


		// pick up for monster creation

		foreach(CubeState cube in comboToAffect.cubesInCombo){
			if( cube.cubeVisual.pickUpEffect != null ){
				cube.cubeVisual.PickUp();
			}
		}

		// Waits at least one frame after the sprite and pickup calls before the monster is
		// created.
		yield return new WaitForSeconds ( .01f);


		//Create Monster
		Singleton<SetCubeAtStartTemp>.Instance.MonsterGenerator.CreateMonster( comboToAffect );
	}
	
	
	public void AnimateLineToPlayer( ComboMain comboToAffect) {
		
		comboToAffect.ComboLineRef.thisLine.enabled = true;
		comboToAffect.ComboLineRef.isLineFollowingPlayer = true;
		comboToAffect.ComboLineRef.isLineArrivedOnPlayer = true;
		comboToAffect.ComboLineRef.isLineEndingFX = true;
		
		//AnimateScale
		float scaleLine = comboToAffect.ComboLineRef.scaleFactorLine;
		
		// The starting tint is read once, so each flash can restore it exactly.
		Color colorLine = comboToAffect.ComboLineRef.thisLine.material.GetColor("_TintColor");
		StartCoroutine( AnimateLineToPlayerRoutine( comboToAffect , 10 , colorLine , scaleLine) );
		
		
	}
	
	
	public IEnumerator AnimateLineToPlayerRoutine( ComboMain comboToAffect , int numberOfFlashes , Color lineColor , float Scale){
		
		// Each pass takes 0.2 seconds, so 10 flashes last about 2 seconds before SetLineOff.
		for(int i=0; i < numberOfFlashes;i++){
			
			
			yield return new WaitForSeconds( .1f );
			
			Color lineColorFullAlpha = new Color(lineColor.r , lineColor.g , lineColor.b , 1); // set the alpha to full
			
			comboToAffect.ComboLineRef.thisLine.material.SetColor("_TintColor", lineColorFullAlpha);
			
			// Width is 0.2 × scale, so with Scale 1 the line pulses from 0.2 to 0.4 and back.
			comboToAffect.ComboLineRef.scaleFactorLine = Scale * 2;
			comboToAffect.ComboLineRef.thisLine.SetWidth( .2f * comboToAffect.ComboLineRef.scaleFactorLine , .2f * comboToAffect.ComboLineRef.scaleFactorLine );
			

			yield return new WaitForSeconds( .1f );
			
			comboToAffect.ComboLineRef.thisLine.material.SetColor("_TintColor", lineColor);
			
			comboToAffect.ComboLineRef.scaleFactorLine = Scale;
			comboToAffect.ComboLineRef.thisLine.SetWidth( .2f * comboToAffect.ComboLineRef.scaleFactorLine	,  .2f * comboToAffect.ComboLineRef.scaleFactorLine); //back to scale
		}
		comboToAffect.ComboLineRef.SetLineOff();
	}
	
	

	

	
}
