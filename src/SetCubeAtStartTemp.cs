/*
 * Sets up and re-colors the level's cubes. StartSetCube finds helper components under
 * SpecificAssetsForLevel and sorts every layer-8 object in the scene by tag into lists that later
 * calls share. SetAllCubes then gives "CubeToSet" cubes a random color tag, reapplies the tag the
 * other cubes already hold, and hands black cubes to the "B" sprite changer. SetCube draws a
 * random tag, and DirectSet turns a tag into sprites, a particle color and, one time in five, a
 * random decoration. ResetCubes and the ResetCubesOfCombo coroutine run SetCube again on cubes
 * later on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sprites and colors for one color; GetColor and DirectSet pick the entry whose TagName equals a
/// cube's tag.
/// </summary>
[Serializable]
public class colorBlocks{
	public string TagName;
	public Sprite MainSprite;
	public Sprite InComboSprite;
	public Sprite SelectedSprite;
	public Sprite BlankSprite;
	public Color colorOfCube;
	public Color colorOfParticles;

}

public class SetCubeAtStartTemp : Singleton<SetCubeAtStartTemp> {
    public colorBlocks[] colorBlockSprites;
    internal HashSet<CubeState> allBlackCube = new HashSet<CubeState>();
    internal List<CubeState> allCubes = new List<CubeState>();
    internal List<CubeState> allCubesToSetAtStart = new List<CubeState>();
    internal List<CubeState> allCubesToAlreadyColorChosen = new List<CubeState>();
    internal List<Transform> blocksToDelete = new List<Transform>();
    private int blocksInCombo;
    public List<string> tagOfAvaiableBlocks = new List<string>();
    public GameObject SpecificAssetsForLevel;
    internal ChangeSetOfSpriteCube ChangeCubesIntoBlack;
    internal ChangeSetOfSpriteCube ChangeCubesMonsterIntoBlack;
    internal MonsterSpriteGenerator MonsterGenerator;
    internal LevelSpecificAssets SpecificAssets;
    internal bool isResetting;
    public GameObject FXResetCubesPreFab;
    internal ParticleSystem FXResetCubes;

    // GET COLOR FROM TAG
    public Color GetColor(string tagToFind) {
        // Returns the colorOfCube of the first entry whose TagName matches, or white when none
        // does.
        Color colorToGive = Color.white;
        for (int i = 0; i < colorBlockSprites.Length; i++) {
            if (colorBlockSprites[i].TagName == tagToFind) {
                colorToGive = colorBlockSprites[i].colorOfCube;
                break;
            }
        }
        return colorToGive;
    }

    // START SET CUBE
    public void StartSetCube() {
        MonsterGenerator = SpecificAssetsForLevel.GetComponentInChildren<MonsterSpriteGenerator>();
        SpecificAssets = SpecificAssetsForLevel.GetComponentInChildren<LevelSpecificAssets>();

        ChangeSetOfSpriteCube[] changeSets = SpecificAssetsForLevel.GetComponentsInChildren<ChangeSetOfSpriteCube>();
        for (int i = 0; i < changeSets.Length; i++) {
            // If several change sets share a prefix, the last one found is kept; SetAllCubes needs
            // one starting with "B".
            if (changeSets[i].WhatSpriteHeChange.StartsWith("M")) {
                ChangeCubesMonsterIntoBlack = changeSets[i];
            }
            if (changeSets[i].WhatSpriteHeChange.StartsWith("B")) {
                ChangeCubesIntoBlack = changeSets[i];
            }
        }

        // FIND FIRST ALL THE CUBES TO SET 
        GameObject[] objs = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        // Only layer-8 objects count, and each is expected to carry a CubeState. "Solidified" and
        // "Pickable" cubes stay out of allCubes, so resets never re-color them; only their black
        // ones are gathered.
        for (int i = 0; i < objs.Length; i++) {           
            if (objs[i].layer == 8) {
                string tagTmp = objs[i].tag;
                if (tagTmp != "Solidified" && tagTmp != "Pickable") {
                    allCubes.Add(objs[i].GetComponent<CubeState>());

                    if (tagTmp == "CubeToSet") {
                        allCubesToSetAtStart.Add(objs[i].GetComponent<CubeState>());
                    }
                    else {
                        allCubesToAlreadyColorChosen.Add(objs[i].GetComponent<CubeState>());
                    }
                }
                else{
                    if(objs[i].GetComponent<CubeState>().isBlack){
                        allBlackCube.Add(objs[i].GetComponent<CubeState>());
                    }
                }

            }
        }

        SetAllCubes();

    }

    // SET FIRST ALL CUBE SET FROM SetCube
    public void SetAllCubes() {
        for (int i = 0; i < allCubesToSetAtStart.Count; i++) {
            SetCube(allCubesToSetAtStart[i]);
        }

        for (int i = 0; i < allCubesToAlreadyColorChosen.Count; i++) {
            DirectSet(allCubesToAlreadyColorChosen[i], allCubesToAlreadyColorChosen[i].tag, true);
        }

        // ChangeCubesIntoBlack is set only if StartSetCube found a change set starting with "B".
        ChangeCubesIntoBlack.ChangeSetOfCube(allBlackCube, Color.white);
    }

    // RESET CUBES
    public void ResetCubes() {
        blocksInCombo = 0;
        // Unity's null check skips destroyed cubes. A cube with a combo is re-colored only once
        // that combo is inactive, and a cube without one is skipped while its MoveThrow is
        // enabled.
        for (int i = 0; i < allCubes.Count; i++) {
            if (allCubes[i] != null) {
                if (allCubes[i].hisCombo != null) {
                    if (!allCubes[i].hisCombo.isActive) {
                        SetCube(allCubes[i]);
                        allCubes[i].GetComponent<Animator>().enabled = true;
                    }
                }
                else {
                    if(allCubes[i].GetComponent<MoveThrow>().enabled == true){
                        continue;
                    }
                    else{
                        SetCube(allCubes[i]);
                    }                   
                }
            }
        }
    }

    public IEnumerator ResetCubesOfCombo(ComboMain comboToReset){
        // The FX is spawned at (-4,-4,-4) and tinted with the winning player's color;
        // playerWinning counts from 1, hence the minus one.
        GameObject FXResetCubeTemp = Instantiate(FXResetCubesPreFab, new Vector3(-4, -4, -4), Quaternion.identity) as GameObject;
        ParticleSystem FXResetCube = FXResetCubeTemp.GetComponent<ParticleSystem>();
        FXResetCube.startColor = Singleton<PlayerColorsManager>.Instance.playerColors[comboToReset.playerWinning - 1].playerColorSat;
        if(comboToReset.GetComponent<ComboMonster>()){
            comboToReset.GetComponent<ComboMonster>().DestroyMonster();
        }
        // Each cube takes 0.15 seconds and the FX then lives 2 more, so for a combo of 10 cubes
        // the FX is destroyed 3.5 scaled seconds after the start.
        foreach(CubeState cube in comboToReset.cubesInCombo){
            yield return new WaitForSeconds(0.1f);
            // Live particles are copied out before Clear and put back after the restart, so moving
            // the emitter to the next cube keeps the earlier bursts on screen.
            ParticleSystem.Particle[] m_Particles = new ParticleSystem.Particle[FXResetCube.maxParticles];
            int numOfParticles = FXResetCube.GetParticles(m_Particles);
            // Subtracting 1 from z places the burst in front of the cube.
            FXResetCube.transform.position = new Vector3(cube.gameObject.transform.position.x, cube.gameObject.transform.position.y, cube.gameObject.transform.position.z - 1);
            FXResetCube.Clear();
            FXResetCube.Simulate(0.0001f, false, true);
            FXResetCube.SetParticles(m_Particles, numOfParticles);
            FXResetCube.Play();
            yield return new WaitForSeconds(0.05f);
            SetCube(cube);
            cube.animatorRef.enabled = true;
            cube.cubeAnimationManagerRef.lastRotation = new Vector3(0, 0, 0);
			cube.cubeAnimationManagerRef.SwitchAnim("CubeImpact", cube.cubeAnimationManagerRef.colorBlockSprite.MainSprite);
        }
        yield return new WaitForSeconds(2);
        Destroy(FXResetCubeTemp.gameObject);
    }

    /// <summary>
    /// Running count that ResetTimer compares with allCubes.Count.
    /// </summary>
    public void AddBlocksInCombo(int blocksToAdd){
        blocksInCombo += blocksToAdd;
    }

    IEnumerator ResetTimer() {

        if (isResetting) {
            yield break;
        }

        yield return new WaitForSeconds(3);
        // Proceeds only when the counted combo blocks equal the number of cubes, for example 40 of
        // 40.
        if (allCubes.Count - blocksInCombo == 0) {

            blocksInCombo = 0;
            isResetting = true;

            Singleton<ComboManager>.Instance.StopAllCombo();
            Singleton<SloMoManager>.Instance.StartSloMo(2.5f);

            // WaitForSeconds counts scaled time, so multiplying by the current Time.timeScale
            // makes this about 0.2 real seconds if the scale holds.
            yield return new WaitForSeconds(0.2f * Time.timeScale);

            ResetCubes();
            isResetting = false;
        }
    }

    // SET CUBE
    void SetCube(CubeState cubeToSet) {
        // Ghost, "Monster" and "PU" cubes keep their state and are never re-colored here.
        if(cubeToSet.ghostCube){
            return;
        }
        if (cubeToSet.CompareTag("Monster")) {
            return;
        }
        if (cubeToSet.CompareTag("PU")) {
            return;
        }

        cubeToSet.ResetToViringCube();

        // Unity's null check also catches a destroyed object, so this stops if the cube is gone
        // after ResetToViringCube.
        if (cubeToSet == null) {
            return;
        }

        // Random.Range with ints excludes its upper bound, so each entry of tagOfAvaiableBlocks is
        // equally likely; the list must not be empty.
        cubeToSet.tag = tagOfAvaiableBlocks[UnityEngine.Random.Range(0, tagOfAvaiableBlocks.Count)];

        DirectSet(cubeToSet, cubeToSet.tag, true);

    }

    public void DirectSet(CubeState cubeToSet, string tagToBe, bool addEnvironnement) {

        if(cubeToSet.ghostCube){
            return;
        }

        // The tag is written before the "Monster" and "PU" checks, so those tags are applied even
        // though nothing else is set.
        cubeToSet.transform.tag = tagToBe;

        if (cubeToSet.CompareTag("Monster")) {
            return;
        }
        if (cubeToSet.CompareTag("PU")) {
            return;
        }

        colorBlocks cubeSpriteToSet = null;
        cubeToSet.thisSpriteRenderer.sortingOrder = 1;

        // cubeSpriteToSet stays null when no entry matches tagToBe, and it is read just below
        // unless NoAnim is set, so the tag needs a matching entry.
        for (int i = 0; i < colorBlockSprites.Length; i++) {
            if (tagToBe == colorBlockSprites[i].TagName) {
                cubeSpriteToSet = colorBlockSprites[i];
                break;
            }
        }

        CubeAnimationManager cubeAnimationManager = cubeToSet.cubeAnimationManagerRef;
        SpriteRenderer cubeSpriteRenderer = cubeToSet.thisSpriteRenderer;
        Animator anim = cubeSpriteRenderer.gameObject.GetComponent<Animator>();

        cubeSpriteRenderer.color = Color.white;

        if (cubeAnimationManager.NoAnim == false) {
            cubeAnimationManager.colorBlockSprite = cubeSpriteToSet;
            cubeAnimationManager.SpriteToShow = cubeSpriteToSet.MainSprite;
            cubeAnimationManager.colorBlockDefault = cubeSpriteToSet;
            anim.enabled = true;
            cubeAnimationManager.enabled = true;
            cubeAnimationManager.SolidifyAnim();
            cubeToSet.moveThrowRef.ThrowParticles.startColor = cubeSpriteToSet.colorOfParticles;
        }

        if(addEnvironnement == true){
            if(SpecificAssets.CubeEnvironnementDetails.Length > 0){
                // A draw of 0 out of 0 to 4 gives a one-in-five chance of a decoration.
                int percOfEnv = UnityEngine.Random.Range(0, 5);
                if(percOfEnv == 0){
                    GameObject EnvDePrefab = SpecificAssets.CubeEnvironnementDetails[UnityEngine.Random.Range(0, SpecificAssets.CubeEnvironnementDetails.Length)];
                    // When the cell right below holds a black cube, a draw of 0 or 1 out of 0 to 2
                    // switches to the CubeEnvironnementDetailsCubeUnder list two times in three.
                    if(Singleton<GridManager>.Instance.gridPoints.ContainsKey(cubeToSet.truePosition - new Vector3(0, 1, 0))){
                        if(Singleton<GridManager>.Instance.gridPoints[cubeToSet.truePosition - new Vector3(0, 1, 0)].CubeItContains != null){
                            if(Singleton<GridManager>.Instance.gridPoints[cubeToSet.truePosition - new Vector3(0, 1, 0)].CubeItContains.isBlack){
                                percOfEnv = UnityEngine.Random.Range(0, 3);
                                if(percOfEnv < 2){
                                    EnvDePrefab = SpecificAssets.CubeEnvironnementDetailsCubeUnder[UnityEngine.Random.Range(0, SpecificAssets.CubeEnvironnementDetailsCubeUnder.Length)];
                                }
                            }
                        }
                    }
                    
                    GameObject EnvDe = Instantiate(EnvDePrefab, cubeToSet.transform.position, Quaternion.identity) as GameObject;
                    // Random.Range(-1, 1) returns -1 or 0, so half of the decorations are mirrored
                    // on x.
                    percOfEnv = UnityEngine.Random.Range(-1, 1);
                    if(percOfEnv == -1){
                        EnvDe.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    // The decoration becomes the cube visual's pickUpEffect and is parented to
                    // CubeVisual so that it follows the cube.
                    cubeToSet.cubeVisual.pickUpEffect = EnvDe.GetComponent<PickUpCubeFX>();
                    EnvDe.transform.parent = cubeToSet.CubeVisual.transform;

                }
            }
        }
        
        // The clone child is read at the cube's grid cell, so a cube still moving onto it finds it.
        if (Singleton<GridManager>.Instance.gridPoints.ContainsKey(cubeToSet.truePosition) && cubeToSet.isOnGrid && Singleton<GridManager>.Instance.gridPoints[cubeToSet.truePosition].isCloneParent) {
            Singleton<GridManager>.Instance.gridPoints[cubeToSet.truePosition].CloneChild.StartCoroutine("WaitAndSetStatus");
        }
    }

    void CheckIfPiled() {
        blocksToDelete.Clear();

        List<CubeState> cubesToTest = new List<CubeState>();
        for (int i = 0; i < allCubes.Count; i++) {
            if (allCubes[i].GetComponent<CubeState>()) {
                cubesToTest.Add(allCubes[i].GetComponent<CubeState>());
            }
        }

        for (int i = 0; i < blocksToDelete.Count; i++) {
            Destroy(blocksToDelete[i].gameObject);
        }
    }
}
