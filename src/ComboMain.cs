/*
 * Holds one combo's state: its cubes, its owner (the one-based playerWinning), its points and the
 * block that last extended it, and drives the objects that show it. SetTarget marks the target
 * cell and stores its neighbour positions. AddLineLink attaches the ComboLineLink that draws the
 * owner link, SetCubesInCombo tints the cubes, and UpdateScoreUI writes the points to the score
 * texts. SetComboOff tears the visuals down and clears isActive, which ends the
 * CubeSpriteBlinkSize loop, then schedules the cubes' reset 30 seconds later. OnDestroy destroys
 * whatever target and score objects remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComboMain : MonoBehaviour
{
    #region variables

    public float ComboTimer;
    public float ComboTimerMax;


    /// <summary>
    /// One-based owner index; callers subtract one to index the player and colour arrays.
    /// </summary>
    public int playerWinning;
    public LastBlockAddedProprieties lastBlockAdded;

    internal Vector3 positionOfCubeForTarget;       //so can add line

    internal GameObject TargetToEndCombo;

    /// <summary>
    /// As a set, each cube appears once; its iteration order is the order SetLineOn's first-match
    /// search sees.
    /// </summary>
    public HashSet<CubeState> cubesInCombo = new HashSet<CubeState>();
    public bool isActive = true;

    //target to end combo
    internal GameObject ScoreCombo;         //so we can update the score on screen

    internal VisualComboTimer visualComboTimerRef;



    /// <summary>
    /// Neighbour cells of the target, filled by SetTarget. Points that map to the same cell are
    /// stored once, and the set isn't cleared between calls.
    /// </summary>
    internal HashSet<Vector3> positionOfTargetToEndCombo = new HashSet<Vector3>();
    internal int comboPoints = 1;


    internal Vector3 middleOfCombo;
    internal bool dontShowTarget; // for custom levels



    GameObject TargetToEndComboClone;
    internal GameObject ScoreComboClone;



    internal List<Vector3> truePositionOfAllCubes = new List<Vector3>();

    
    internal bool isClosedCombo;

    internal ComboLineLink ComboLineRef;

	internal ComboMonster ComboMonsterRef;

    internal int pointsPerBlockLast;
    internal int pointsPerBlock;

    #endregion

    void OnDestroy()
    {
        Destroy(TargetToEndCombo);
        Destroy(TargetToEndComboClone);
        Destroy(ScoreCombo);
        Destroy(ScoreComboClone);
    }

    #region set target

    internal Color colorOfWinner;

    /// <summary>
    /// positionOfCubeForTarget is stored even when dontShowTarget is set, so the line link still
    /// has an anchor. The four neighbours are left, up, right and down, each passed through
    /// SeeIfPointToCheckIsOutOfGrid before being stored.
    /// </summary>
    public void SetTarget(Vector3 posForTarget)
    {
        positionOfCubeForTarget = posForTarget;

        if (!dontShowTarget)
        {
            #region get all 4 points for target at end of combo
            //first get position hashset for all four
            Vector3 posTemp = new Vector3(-1, 0, 0);
            Vector3 posTemp2 = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(posForTarget + posTemp);
            positionOfTargetToEndCombo.Add(posTemp2);

            posTemp = new Vector3(0, 1, 0);
            posTemp2 = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(posForTarget + posTemp);
            positionOfTargetToEndCombo.Add(posTemp2);

            posTemp = new Vector3(1, 0, 0);
            posTemp2 = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(posForTarget + posTemp);
            positionOfTargetToEndCombo.Add(posTemp2);

            posTemp = new Vector3(0, -1, 0);
            posTemp2 = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(posForTarget + posTemp);
            positionOfTargetToEndCombo.Add(posTemp2);


            Vector3 posFinal = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(posForTarget); 
            // Indexes gridPoints directly, so it expects the mapped target cell to be present and
            // to hold a cube.
            Singleton<GridManager>.Instance.gridPoints[posFinal].CubeItContains.animatorRef.Play("cube_target", 0);

            Color colorTemp = Singleton<PlayerColorsManager>.Instance.playerColors[playerWinning - 1].playerColorSat;



            // Worked depths: a target at z 0 gives posFinal z -2, so the marker spawns at the last
            // block's x,y at z -4 and iTween moves it to posFinal over 1.2 seconds.
            posFinal = new Vector3(posFinal.x, posFinal.y, posFinal.z - 2);

            GameObject TargetRef = Instantiate(Singleton<ComboManager>.Instance.targetToEndComboRef, new Vector3(lastBlockAdded.transform.position.x, lastBlockAdded.transform.position.y, posFinal.z - 2), Quaternion.identity) as GameObject;
            iTween.MoveTo(TargetRef, iTween.Hash("time", 1.2f, "position", posFinal));

            SpriteRenderer[] sprs = TargetRef.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < sprs.Length; i++)
            {
                sprs[i].color = Singleton<PlayerColorsManager>.Instance.playerColors[this.playerWinning - 1].playerColorSat;
                sprs[i].color = Color.white;
            }
           
            TargetToEndCombo = TargetRef;

            #region is for clone
            GridPoint gridPointTemp;

            // The lookup uses the target's x,y at z 0, since posFinal is already shifted in z. If
            // that cell is a clone parent with a child, a second marker goes over the child at z
            // -2 in the winner's colour, without the move animation.
            if (Singleton<GridManager>.Instance.gridPoints.TryGetValue(new Vector3(posFinal.x, posFinal.y, 0), out gridPointTemp))
            {
                if (gridPointTemp.isCloneParent)
                {
                    if (gridPointTemp.CloneChild != null)
                    {
                        Vector3 posTemp3 = gridPointTemp.CloneChild.transform.position;

                        GameObject TargetRef2 = Instantiate(Singleton<ComboManager>.Instance.targetToEndComboRef, new Vector3(posTemp3.x, posTemp3.y, -2), Quaternion.identity) as GameObject;

                        SpriteRenderer[] sprites = TargetRef2.GetComponents<SpriteRenderer>();

                        Color tempColor = Singleton<PlayerColorsManager>.Instance.playerColors[this.playerWinning - 1].playerColorSat;
                        for (int i = 0; i < sprites.Length; i++)
                        {
                            sprites[i].color = tempColor;
                        }

                        TargetToEndComboClone = TargetRef2;

                        sprs = TargetRef2.GetComponentsInChildren<SpriteRenderer>();
                        for (int i = 0; i < sprs.Length; i++)
                        {
                            sprs[i].color = Singleton<PlayerColorsManager>.Instance.playerColors[this.playerWinning - 1].playerColorSat;
                        }
                    }
                }
            }
            #endregion
            #endregion
        }
    }

    /// <summary>
    /// Requires AddLineLink to have run, since ComboLineRef is dereferenced. A closed target adds a
    /// sound and a short camera shake along the last block's direction, and keeps the score texts
    /// one extra second. Otherwise the delay is 0 and they are destroyed at once.
    /// </summary>
    public void SetComboOff(bool isClosedTarget)
    {
        //combo specific fx
        if (visualComboTimerRef != null)
        {
            visualComboTimerRef.ExplodeTimer();
        }

        foreach (CubeState cube in cubesInCombo)
        {
            cube.ResetToViringCube();
        }


        if (visualComboTimerRef != null)
        {
            visualComboTimerRef.ImmediateStopTimer();
        }


        float timeToWaitBeforeDestroyScore = 0;
        if (isClosedTarget)
        {
            isClosedCombo = true;
            Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.LockCombo, false);
            timeToWaitBeforeDestroyScore = 1f;

            Singleton<CameraShakeManager>.Instance.StartCameraShake(0.05f, 0.2f, lastBlockAdded.direction);
        }



        ComboLineRef.SetLineOff();

        //redundant but don't care
        Destroy(TargetToEndCombo);
        Destroy(TargetToEndComboClone);
        Destroy(ScoreCombo, timeToWaitBeforeDestroyScore); // do it after combocamshake

        Destroy(ScoreComboClone, timeToWaitBeforeDestroyScore); // do it after combocamshake


        if (visualComboTimerRef != null)
        {
            Destroy(visualComboTimerRef.timerObject);
        }

        // Clearing isActive ends CubeSpriteBlinkSize at its next check.
        isActive = false;
        gameObject.transform.name = "Inactive_Combo";

        StartCoroutine(WaitForResetCubes());
    }

    //after a combo we'll reset the cubes after a certain period
    IEnumerator WaitForResetCubes()
    {
        // Total delay is 30 seconds: 27 here and 3 after the PreBurst animation. In the menu
        // nothing is reset. The coroutine runs on this component, so destroying or deactivating
        // its object first cancels the reset.
        yield return new WaitForSeconds(27.0f);
        if (!Singleton<GameModeManager>.Instance.isMenu)
        {
            foreach (CubeState cube in cubesInCombo)
            {
                cube.cubeAnimationManagerRef.SwitchAnim("PreBurst", cube.cubeAnimationManagerRef.SpriteToShow);
            }
            yield return new WaitForSeconds(3.0f);
            Singleton<SetCubeAtStartTemp>.Instance.StartCoroutine("ResetCubesOfCombo", this);
        }
    }

    #endregion 

    /// <summary>
    /// Mean of the cubes' truePosition values; for example, cubes at (0,0,0) and (2,0,0) give
    /// (1,0,0). With no cubes the division is 0/0 and every component is NaN.
    /// </summary>
    public Vector3 GetAverage()
    {
        Vector3 averageTruePos = Vector3.zero;

        foreach (CubeState cube in cubesInCombo)
        {
            averageTruePos += cube.truePosition;
        }
        averageTruePos /= cubesInCombo.Count;

        return averageTruePos;
    }

    /// <summary>
    /// Pulses the in-combo sprites between scale 1.1 and 0.95, 0.15 seconds each, and restarts
    /// itself by name while isActive holds, giving a 0.3 second cycle. Once the combo is inactive,
    /// the sprites stay at 0.95.
    /// </summary>
    public IEnumerator CubeSpriteBlinkSize()
    {
        float timeToWait = 0.15f;

        foreach (CubeState cube in cubesInCombo)
        {
            cube.InComboSprite.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        yield return new WaitForSeconds(timeToWait);
        foreach (CubeState cube in cubesInCombo)
        {
            cube.InComboSprite.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
        }

        yield return new WaitForSeconds(timeToWait);

        if (isActive)
        {
            StartCoroutine("CubeSpriteBlinkSize");
        }
    }


    public void UpdateScoreUI()
    {
        if (ScoreCombo != null)
        {
            ScoreCombo.GetComponent<TextMesh>().text = comboPoints.ToString();
        }

        if (ScoreComboClone != null)
        {
            ScoreComboClone.GetComponent<TextMesh>().text = comboPoints.ToString();
        }
    }


    /// <summary>
    /// Tints every cube with a darkened owner colour: brightness is forced to 0.6, then 0.25 is
    /// taken from each channel. Color doesn't clamp, so a channel below 0.25 goes negative; for
    /// example, 0.1 becomes -0.15. With no valid owner (playerWinning below 1) the base is black
    /// and colorOfWinner keeps its previous value.
    /// </summary>
    public void SetCubesInCombo()
    {
        Color player = Color.black;
        if (lastBlockAdded.playerWinning - 1 >= 0)      
        {
            player = Singleton<PlayerColorsManager>.Instance.playerColors[lastBlockAdded.playerWinning - 1].playerColorSat;
            colorOfWinner = player;
        }


        // make color darker by certain amount
        HSBColor colorTemp = HSBColor.FromColor(player);
        colorTemp = new HSBColor(colorTemp.h, colorTemp.s, 0.6f);
        player = HSBColor.ToColor(colorTemp);

        player = new Color(player.r - 0.25f, player.g - 0.25f, player.b - 0.25f, player.a);

        foreach (CubeState cube in cubesInCombo)
        {
            cube.SetInCombo(player, this);
        }
    }

    /// <summary>
    /// Sets ComboRef before SetLineOnStart because the new component's Start hasn't run yet, and
    /// SetLineOn reads ComboRef at once.
    /// </summary>
    public void AddLineLink()
    {
        ComboLineRef = gameObject.AddComponent<ComboLineLink>();
        ComboLineRef.ComboRef = gameObject.GetComponent<ComboMain>();
        ComboLineRef.SetLineOnStart();
    }

    public void ChangeOwnerShipOfCombo(int newPlayerOwner)  //sometimes we wanna give the combo to another player
    {
        // Both owner fields change. The line link reads playerWinning every frame and follows the
        // new owner, but cube tints and line colours stay until they are set again.
        playerWinning = newPlayerOwner;
        lastBlockAdded.playerWinning = newPlayerOwner;
    }
    #region not used
    /// <summary>
    /// Plays cube_bounceRun on every cube for any of the four unit directions. Other vectors,
    /// including scaled ones such as (2,0,0), do nothing.
    /// </summary>
    public void PlayStomp(Vector3 dir)
    {
        if (dir == new Vector3(1, 0, 0))                // right
        {
            foreach (CubeState cube in cubesInCombo)
            {
                cube.cubeAnimationManagerRef.SwitchAnim("cube_bounceRun", cube.cubeAnimationManagerRef.SpriteToShow);
            }
        }
        else if (dir == new Vector3(-1, 0, 0))          // left
        {
            foreach (CubeState cube in cubesInCombo)
            {
                cube.cubeAnimationManagerRef.SwitchAnim("cube_bounceRun", cube.cubeAnimationManagerRef.SpriteToShow);
            }
        }
        else if (dir == new Vector3(0, 1, 0))           // up
        {
            foreach (CubeState cube in cubesInCombo)
            {
                cube.cubeAnimationManagerRef.SwitchAnim("cube_bounceRun", cube.cubeAnimationManagerRef.SpriteToShow);
            }
        }
        else if (dir == new Vector3(0, -1, 0))          // down
        {
            foreach (CubeState cube in cubesInCombo)
            {
                cube.cubeAnimationManagerRef.SwitchAnim("cube_bounceRun", cube.cubeAnimationManagerRef.SpriteToShow);
            }
        }
    }
    #endregion
}
