/*
 * Tracks combos of cubes from creation to their end. CreateCombo builds a ComboMain object, scores
 * it, places its end target, starts its timer and adds it to the active set. While activated,
 * Update counts down each active combo's timer every frame, and a combo whose timer runs out goes
 * through EndCombo, which solidifies its cubes, awards points, plays effects and queues the combo
 * for removal. Queued combos move to the inactive set only after the countdown loop finishes.
 * Pause and Unpause switch the countdown and the timer visuals off and on, while StopAllCombo and
 * KillCombos destroy combos outright.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ComboManager : Singleton<ComboManager> {
    public HashSet<ComboMain> listOfActiveCombos = new HashSet<ComboMain>();
    /// <summary>
    /// Holds combos ended during the countdown loop, because removing them from listOfActiveCombos
    /// inside its own foreach would make the HashSet enumerator throw.
    /// </summary>
    HashSet<ComboMain> listOfActiveCombosToRemove = new HashSet<ComboMain>();
    public HashSet<ComboMain> listOfInactiveCombos = new HashSet<ComboMain>();
    public GameObject targetToEndComboRef;
    public GameObject scoreComboRef;
    public bool isActivated = true;
    public float maxComboDuration;
    public float minComboDuration;
    public float cubeToTimeRatio;
    public GameObject comboVisualTimerPointer;
    public GameObject arrowForPoints;
    public GameObject PointsPrefab;
    public GameObject MultiPrefab;
    public GameObject CoinPoints;

    /// <summary>
    /// Running sum of the cube counts of every combo passed to EndCombo; nothing here resets it.
    /// </summary>
    public float totalCubes;

    /// <summary>
    /// Destroys the monster and hides the cube visuals of every ended combo, but leaves the combos
    /// themselves in listOfInactiveCombos.
    /// </summary>
    public void EraseDoneCombo()
    {
        foreach (ComboMain currentcombo in listOfInactiveCombos)
        {
            currentcombo.ComboMonsterRef.DestroyMonster();
            foreach (CubeState currentcube in currentcombo.cubesInCombo)
                currentcube.CubeVisual.SetActive(false);

        }

    }

	void Update () {
	    if ((listOfActiveCombos.Count > 0) && isActivated)
        {
            CycleAndActivateCombos();
        }
	}

    /// <summary>
    /// Clearing isActivated stops the countdown in Update, and iTween.Stop freezes each active
    /// combo's timer animation where it is.
    /// </summary>
    public void Pause()
    {
        isActivated = false;
        foreach (ComboMain currentCombo in listOfActiveCombos)
        {
            iTween.Stop(currentCombo.visualComboTimerRef.timerObject);
        }

    }

    public void Unpause()
    {
        isActivated = true;
        foreach (ComboMain currentCombo in listOfActiveCombos)
        {
            currentCombo.visualComboTimerRef.Unpause();
        }

    }


    /// <summary>
    /// Works in two phases: all timers are counted down first, then combos that EndCombo queued are
    /// moved from the active set to the inactive set and the queue is emptied.
    /// </summary>
    private void CycleAndActivateCombos()
    {
        foreach(ComboMain currentCombo in listOfActiveCombos)
        {
            AffectComboCountDown(currentCombo);
        }
        if(listOfActiveCombosToRemove.Count > 0)
        {
            foreach(ComboMain curComb in listOfActiveCombosToRemove)
            {
                listOfActiveCombos.Remove(curComb);
                listOfInactiveCombos.Add(curComb);
            }
            listOfActiveCombosToRemove.Clear();
        }
    }

    /// <summary>
    /// Active combos are switched off before being destroyed, while inactive ones only have a
    /// monster destroyed if a ComboMonster sits on the same object. The removal queue is cleared
    /// too, so no destroyed combo is moved into the inactive set on a later frame.
    /// </summary>
    public void StopAllCombo()
    {
        foreach (ComboMain curComb in listOfActiveCombos)
        {
            curComb.SetComboOff(false);
            Destroy(curComb.gameObject);
        }
        foreach (ComboMain curComb in listOfInactiveCombos)
        {
            if (curComb.GetComponent<ComboMonster>())
                curComb.GetComponent<ComboMonster>().DestroyMonster();

        
            Destroy(curComb.gameObject);
        }
        listOfActiveCombos.Clear();
        listOfInactiveCombos.Clear();
        listOfActiveCombosToRemove.Clear();
    }
    /// <summary>
    /// A combo reaching zero here ends as a timeout (isClosedCombo false). For example, a
    /// ComboTimer of 0.01 with a deltaTime of 0.016 drops to -0.006 and triggers EndCombo.
    /// </summary>
    public void AffectComboCountDown(ComboMain comboToAffect)
    {
        if (!comboToAffect.isActive) return;

        comboToAffect.ComboTimer -= Time.deltaTime;

        if(comboToAffect.ComboTimer <= 0)
        {
            EndCombo(comboToAffect, false);
        }

    }

    /// <summary>
    /// isClosedCombo marks a combo closed by play rather than timed out; only a closed combo raises
    /// ComboClosed, slows time briefly, and rumbles at 0.8 instead of 0.6. Each cube's current tag
    /// is saved in lastTag before it is retagged "Solidified". playerWinning is one-based, so every
    /// per-player array is indexed with playerWinning - 1.
    /// </summary>
    public void EndCombo(ComboMain comboToAffect, bool isClosedCombo)
    {
        SetComboTimer(comboToAffect);
        comboToAffect.SetComboOff(isClosedCombo);

        foreach (CubeState currentCube in comboToAffect.cubesInCombo)
        {
            currentCube.lastTag = currentCube.transform.tag;
            currentCube.transform.tag = "Solidified";
        }
        if(comboToAffect.playerWinning - 1 < 0)
        {
            Debug.LogError("PLAYER WINNING IS BELOW 0");
        }
        // Recomputes pointsPerBlock and comboPoints from the final cube count before the
        // coroutines and coins read them.
        SetScore(comboToAffect);
        StartCoroutine(SpawnVisualPoints(comboToAffect));
        StartCoroutine(GivePoints(comboToAffect));
        comboToAffect.gameObject.AddComponent<ComboFX>();
        comboToAffect.gameObject.GetComponent<ComboFX>().StartEndCombo(comboToAffect);

        // COMBO STATS
        if (comboToAffect.playerWinning - 1 >= 0)
        {

            Singleton<PlayerStats>.Instance.playersStats[comboToAffect.playerWinning - 1].ComboCount++;
            if (isClosedCombo)
            {
                Singleton<PlayerStats>.Instance.playersStats[comboToAffect.playerWinning - 1].ComboClosed++;
            }
        }
        SpawnCoinPoints(comboToAffect);
        totalCubes += comboToAffect.cubesInCombo.Count;
        // Queued rather than removed directly, because EndCombo is reached from inside the foreach
        // over listOfActiveCombos.
        listOfActiveCombosToRemove.Add(comboToAffect);
        Singleton<SinglePlayerManager>.Instance.ComboEnded(comboToAffect);
        if (isClosedCombo)
        {
            StartCoroutine("TimeScale");
        }
        if(isClosedCombo)
        {

            Singleton<RumbleManager>.Instance.StartVibrate(Singleton<PlayerManager>.Instance.playersInstance[comboToAffect.playerWinning - 1].GetComponent<CustomController>()._playerObject, 0.8f, 0.3f, true);


        }
        else if (!isClosedCombo)
        {
            Singleton<RumbleManager>.Instance.StartVibrate(Singleton<PlayerManager>.Instance.playersInstance[comboToAffect.playerWinning - 1].GetComponent<CustomController>()._playerObject, 0.6f, 0.3f, true);

        }
    }

    /// <summary>
    /// Skipped in the menu. A coin is spawned for every other cube in the set's iteration order:
    /// the first, third, fifth and so on.
    /// </summary>
    private void SpawnCoinPoints(ComboMain comboToAffect)
    {
        if (Singleton<GameModeManager>.Instance.isMenu)
            return;

        bool skipCube = false;
        foreach (CubeState currentCube in comboToAffect.cubesInCombo)
        {
            if(!skipCube)
            {
                GameObject point = Instantiate(CoinPoints, currentCube.truePosition, Quaternion.identity) as GameObject;
                // Its horizontal part points away from the combo's middle, and its y is then
                // replaced by 4, so with a force factor of 175 every coin gets an upward push of
                // 700. A zero x is given a random x between -1.1 and 1.1.
                Vector3 dir = Vector3.Normalize(currentCube.truePosition - comboToAffect.middleOfCombo);

                dir = new Vector3(dir.x, 4, dir.z);

                if (dir.x == 0)
                    dir = new Vector3(UnityEngine.Random.Range(-1.1f, 1.1f), dir.y, dir.z);
               point.GetComponent<Rigidbody>().AddForce(dir*175);
                point.GetComponent<PickUpPoints>().pointValue = comboToAffect.pointsPerBlock;
            }

            skipCube = !skipCube;
        }
    }
    /// <summary>
    /// Spawns one "+ N" text per cube at z -2, tints it to the winner's colour over 1 second, and
    /// flies it to that player's HUD score text over a random 1.4 to 1.8 seconds. Spawns are spaced
    /// 0.05 seconds apart, so with six cubes the last text appears 0.25 seconds after the first.
    /// </summary>
    IEnumerator SpawnVisualPoints(ComboMain combo)
    {
        string pointsText = "+ " + combo.pointsPerBlock.ToString();
        Color color = Singleton<PlayerColorsManager>.Instance.playerColors[combo.playerWinning - 1].playerColorSat;
        Vector3 posTextBoard = Singleton<HUDManager>.Instance.scoresText[combo.playerWinning - 1].transform.position;
        posTextBoard = new Vector3(posTextBoard.x, posTextBoard.y, -2);
        int playerWinning = combo.playerWinning - 1;
        TextMesh targeTextMesh = Singleton<HUDManager>.Instance.scoresText[combo.playerWinning - 1];
        foreach (CubeState cube in combo.cubesInCombo)
        {
            Vector3 spawnPos = new Vector3(cube.transform.position.x, cube.transform.position.y, -2);
            GameObject points = Instantiate(PointsPrefab, spawnPos, Quaternion.identity) as GameObject;
            points.GetComponent<TextMesh>().text = pointsText;
            iTween.ColorTo(points, color, 1);
            float time = UnityEngine.Random.Range(1.4f, 1.8f);
            iTween.MoveTo(points, iTween.Hash("position", posTextBoard, "time", time,
                "oncomplete", "EndedMovement", "oncompletetarget", points, "easetype", iTween.EaseType.easeInOutSine));

            yield return new WaitForSeconds(0.05f);
        }
    }
    /// <summary>
    /// WaitForSeconds counts scaled time, so at a timeScale of 0.1 the 0.01-second wait lasts about
    /// 0.1 real seconds before normal speed returns.
    /// </summary>
    IEnumerator TimeScale()
    {
        Time.timeScale = 0.1f;
        yield return new WaitForSeconds(0.01f);
        Time.timeScale = 1f;
    }
    /// <summary>
    /// After a 0.3-second delay, passes the one-based playerWinning unchanged to AddPoints.
    /// </summary>
    IEnumerator GivePoints(ComboMain comboToAffect)
    {
        yield return new WaitForSeconds(0.3f);
        Singleton<ScoreManager>.Instance.AddPoints(comboToAffect.playerWinning, comboToAffect.comboPoints);

    }
    /// <summary>
    /// Each combo is removed from the active set, switched off and destroyed without passing
    /// through the inactive set. The argument cannot be listOfActiveCombos itself, since that set
    /// is changed while the loop enumerates it.
    /// </summary>
    public void KillCombos(HashSet<ComboMain> listOfComboToKill)
    {
        foreach (ComboMain curComb in listOfComboToKill)
        {
            Singleton<ComboManager>.Instance.listOfActiveCombos.Remove(curComb);
            curComb.SetComboOff(false);
            Destroy(curComb.gameObject);
        }

    }

    /// <summary>
    /// SetComboToNewState does the scoring, targeting and timing. This method then tints every cube
    /// with the winning player's colour, plays its enter animation, and spawns a particle burst
    /// that is destroyed after 1.5 seconds.
    /// </summary>
    public void CreateCombo(HashSet<CubeState> cubeInCombo, LastBlockAddedProprieties lastBlockPropriety)
    { 
        ComboMain combo = CreateNewCombo();
        combo.cubesInCombo.UnionWith(cubeInCombo);
        combo.lastBlockAdded = lastBlockPropriety;
        combo.SetCubesInCombo();
        SetComboToNewState(combo);
        listOfActiveCombos.Add(combo);

        Color colorToUse = Singleton<PlayerColorsManager>.Instance.playerColors[lastBlockPropriety.playerWinning - 1].playerColorSat;
        foreach (CubeState currentcube in combo.cubesInCombo)
        {
            currentcube.cubeAnimationManagerRef.colorToShow = colorToUse;

            
            currentcube.cubeAnimationManagerRef.harcodecolor = true;
            currentcube.cubeAnimationManagerRef.SwitchAnim("Cube_Enter_In_Combo", Singleton<ComboFxManager>.Instance.BlankCubeBig);
            GameObject particles = Instantiate(Singleton<ComboFxManager>.Instance.DestroyTimerParticle, currentcube.transform.position, Quaternion.identity) as GameObject;
            particles.GetComponent<ParticleSystem>().startColor = colorToUse;
            particles.GetComponent<ParticleSystem>().Play();
            Destroy(particles, 1.5f);
        }
        Singleton<RumbleManager>.Instance.StartVibrate(Singleton<PlayerManager>.Instance.playersInstance[lastBlockPropriety.playerWinning - 1].GetComponent<CustomController>()._playerObject, 0.5f, 0.2f, true);

    }

    ComboMain CreateNewCombo()
    {
        GameObject combo = new GameObject();
        combo.transform.name = "Active_Combo";
        combo.AddComponent<ComboMain>();

        return combo.GetComponent<ComboMain>();
    }

    /// <summary>
    /// The order of calls matters. playerWinning must be copied from the last block before the
    /// score is set. RegisterAllCubePos must fill middleOfCombo before SpawnMultiplicator places
    /// its text there.
    /// </summary>
    public void SetComboToNewState(ComboMain comboToSet)
    {
        comboToSet.isActive = true;
        comboToSet.playerWinning = comboToSet.lastBlockAdded.playerWinning;
        comboToSet.SetCubesInCombo();
        SetScore(comboToSet);
        // TARGET TO END COMBO
        AddTargetToEndCombo(comboToSet);
        RegisterAllCubePos(comboToSet);

        SetComboTimer(comboToSet);

        SpawnMultiplicator(comboToSet);

        comboToSet.AddLineLink();





    }

    /// <summary>
    /// The multiplier text appears only when the last SetScore changed pointsPerBlock, e.g. "X4"
    /// when a combo grows into a higher tier.
    /// </summary>
    void SpawnMultiplicator(ComboMain comboToSet)
    {
        if (comboToSet.pointsPerBlockLast == comboToSet.pointsPerBlock)
        {
            return;
        }
        GameObject point = Instantiate(MultiPrefab, comboToSet.middleOfCombo, Quaternion.identity) as GameObject;
        point.GetComponent<TextMesh>().text = "X" + comboToSet.pointsPerBlock.ToString();

    }

    /// <summary>
    /// middleOfCombo is the mean of the cubes' true positions; cubes at (0,0,0), (2,0,0) and
    /// (4,0,0) give (2,0,0). Positions are appended to truePositionOfAllCubes without clearing it
    /// first.
    /// </summary>
    public void RegisterAllCubePos(ComboMain comboToSet)
    {
        Vector3 sumOfTruePos = Vector3.zero;
        foreach (CubeState curCubeState in comboToSet.cubesInCombo)
        {
            comboToSet.truePositionOfAllCubes.Add(curCubeState.truePosition);
            sumOfTruePos += curCubeState.truePosition;
        }
        sumOfTruePos = new Vector3(sumOfTruePos.x / comboToSet.cubesInCombo.Count,
                                    sumOfTruePos.y / comboToSet.cubesInCombo.Count,
                                    sumOfTruePos.z / comboToSet.cubesInCombo.Count);
        comboToSet.middleOfCombo = sumOfTruePos;
    }

    /// <summary>
    /// Tiers by cube count are 1 point per block below 5, 2 for 5 to 7, 3 for 8 or 9, and 4 from
    /// 10, all multiplied by CurrentLevel + 1. For example, 8 cubes at level 1 give 3 × 2 = 6 per
    /// block and a comboPoints of 48.
    /// </summary>
    public void SetScore(ComboMain comboToSet)
    {
        int cubeNumberInCombo = comboToSet.cubesInCombo.Count;
        comboToSet.pointsPerBlockLast = comboToSet.pointsPerBlock;
        //MULTIPLICATOR
        if (cubeNumberInCombo < 5)
        {
            comboToSet.pointsPerBlock = 1;

        }
        else if (cubeNumberInCombo >= 5 && cubeNumberInCombo < 8)
        {
            comboToSet.pointsPerBlock = 2;

        }
        else if (cubeNumberInCombo >= 8 && cubeNumberInCombo < 10)
        {
            comboToSet.pointsPerBlock = 3;

        }
        else if(cubeNumberInCombo >= 10)
        {
            comboToSet.pointsPerBlock = 4;

        }
        comboToSet.pointsPerBlock *= (Singleton<SinglePlayerManager>.Instance.CurrentLevel + 1);
        comboToSet.comboPoints = cubeNumberInCombo * comboToSet.pointsPerBlock;
        
    }

    /// <summary>
    /// Walks from the last added cube along its direction for at most 44 steps, looking for the
    /// first grid point whose cube is not in the combo. (-1,-1,-1) marks that nothing has been
    /// found. The target is then set one direction step before that point, and no target is set if
    /// the walk finds none.
    /// </summary>
    void AddTargetToEndCombo(ComboMain combo)
    {
        CubeState lastBlockCubeState = combo.lastBlockAdded.gameObject.GetComponent<CubeState>();
        Vector3 tetoFinalPoint = new Vector3(-1, -1, -1);
        int i;
        int edgeStep = 0;
        bool isOnEdge = false;
        for (i = 1; (tetoFinalPoint == new Vector3(-1, -1, -1)) && (i < 45); i++)
        {
            Vector3 currentPoint = lastBlockCubeState.truePosition + (combo.lastBlockAdded.direction * i);
            Vector3 currentPointBeforeCheck = currentPoint;

            currentPoint = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(currentPoint);

            // When the grid check moves the point, the walk has left the grid. The first such step
            // is recorded in edgeStep, and later steps are pushed further along the direction by
            // how far they are past that step.
            if(currentPoint != currentPointBeforeCheck)
            {
                if(edgeStep == 0)
                {
                    edgeStep = i;
                    isOnEdge = true;
                }
                else if(edgeStep > 0)
                {
                    currentPoint = currentPoint + (combo.lastBlockAdded.direction * (i - edgeStep));
                }
            }

            // A point off the grid after the wrap means the combo fills its whole row or column,
            // which then has no end.
            GridPoint gridPoint;
            if (Singleton<GridManager>.Instance.gridPoints.TryGetValue(currentPoint, out gridPoint) && !combo.cubesInCombo.Contains(gridPoint.CubeItContains))
            {
                // When the match comes on the very step that left the grid, the unwrapped off-grid
                // point is kept instead. Stepping back one direction from it then lands on the
                // cell just inside the edge, not on one across the wrap.
                if(isOnEdge && (i-edgeStep) == 0)
                {
                    currentPoint = currentPointBeforeCheck;
                }
                tetoFinalPoint = currentPoint;
               
            }         
        }
        if(tetoFinalPoint == new Vector3(-1,-1,-1))
        {
            return;
        }

        tetoFinalPoint -= combo.lastBlockAdded.direction;
        combo.SetTarget(tetoFinalPoint);

    }

    /// <summary>
    /// Duration shrinks as the combo grows and is clamped to the min and max durations. For
    /// example, with a max of 10, a min of 3 and a ratio of 0.5, 6 cubes give 7 seconds and 20
    /// cubes give 3. Any previous visual timer and its timerObject are destroyed before a new one
    /// is attached.
    /// </summary>
    public void SetComboTimer(ComboMain comboToSet)
    {
        comboToSet.ComboTimer = Mathf.Clamp(maxComboDuration - (comboToSet.cubesInCombo.Count * cubeToTimeRatio), minComboDuration, maxComboDuration);
        comboToSet.ComboTimerMax = comboToSet.ComboTimer;
        if(comboToSet.visualComboTimerRef != null)
        {
            Destroy(comboToSet.visualComboTimerRef);
            Destroy(comboToSet.visualComboTimerRef.timerObject);
        }
        VisualComboTimer comboTimer = comboToSet.gameObject.AddComponent<VisualComboTimer>();
        comboTimer.StartCreateVisualTimer(comboToSet);
        comboToSet.visualComboTimerRef = comboTimer;

    }

}
