/*
 * Runs the single-player countdown bar. A timer value climbs from zero toward a preset maximum and
 * is drawn as two bars growing from the top corners toward the screen centre; the round ends when
 * the value reaches that maximum. Start picks the preset for the chosen difficulty, spawns both
 * bars and lays them out, and Update then advances the value and redraws the bars each frame.
 * Combos and added blocks push the value back through an iTween value tween, and Update stops
 * advancing it while that tween runs. Cleared cubes build toward level-ups that speed the timer
 * up, and shared flags keep the warning pulses and beeps from restarting every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SinglePlayerManager : Singleton<SinglePlayerManager>
{
    /// <summary>
    /// One preset that can be edited in the inspector; SetMode copies the values of the matching
    /// entry into the manager's working fields.
    /// </summary>
    [Serializable]
    public class SinglePlayerDifficulty
    {
        public string Name;

        /// <summary>
        /// Compared with GameModeManager's chosen line-time difficulty to select this preset.
        /// </summary>
        public SingleDifficultyMode Difficulty;

        public float TimerMax;
        public int Level;
        public int LevelUpPadding;
        public int BlocksToClearLevel;
        public Vector2 CounterRowColumn;
        /// <summary>
        /// Together with NumberOfBlocksForMaxTimeDrop this sets the combo push-back: cubes *
        /// maxTimerDrop / NumberOfBlocksForMaxTimeDrop. Only the clamp at zero limits it, not the
        /// cube count.
        /// </summary>
        public float maxTimerDrop;
        public int NumberOfBlocksForMaxTimeDrop;
        public float SingleBlockTimeDrop;
        /// <summary>
        /// Evaluated at the current level and added to TimerSpeedBase to give the timer speed.
        /// </summary>
        public AnimationCurve SpeedOfTimerPerLevel;
    }

    /// <summary>
    /// If several presets share a difficulty, SetMode uses the last one.
    /// </summary>
    public List<SinglePlayerDifficulty> SinglePlayerPresets = new List<SinglePlayerDifficulty>();

    internal Transform TimerObject;
    internal Transform TimerObjectRightToLeft;

    internal Transform TimerObjectParent;
    internal Transform TimerObjectParentRightToLeft;

    float TimeForTimerObject;
    /// <summary>
    /// Half the visible world width, so each bar spans half the screen when the timer is full and
    /// the two bars meet in the middle.
    /// </summary>
    float TimerObjectMaxSize;

    Renderer timerRenderer;
    Renderer timerRendererRightLeft;

    SpriteRenderer timerBoutRondRenderer;
    /// <summary>
    /// Round cap at the end of the left-to-right bar; the right-to-left bar has no cap.
    /// </summary>
    Transform timerBoutRond;
    
    /// <summary>
    /// Counts up from 0, and the round ends once it reaches TimerMax, so lowering this value gives
    /// the player time back.
    /// </summary>
    internal   float TimerCurrent;
    private float TimerCurrentTarget;
    internal  float TimerMax = 60;
    internal  float TimerSpeedBase = 1;
    internal  float TimerSpeedCur = 1;

    internal  int CurrentLevel;
    internal int BlocksToClearBetweenLevels= 15;
    internal int LevelUpPadding = 0; //how many cycles before level up
    internal Vector2 counterRowColumn;

    internal  int numberOfBlockForMaxTimerDrop = 15;
    internal float maxTimerDrop = 20;

    internal float singleBlockTimeDrop = 2.5f;

    internal AnimationCurve SpeedOfTimerPerLevel;

    internal  int CurrentBlocksCleared = 0;

    /// <summary>
    /// Set while a combo or block push-back tween controls TimerCurrent. Update skips TimerUpdate
    /// while either flag is set, and a running combo tween also makes BlockAdded ignore blocks.
    /// </summary>
    bool isGoingToTargetTimer = false;
    bool isBlockGoingToTargetTimer = false;
    float TimeLerpTimer = 0;

    bool FlashTimerStarted = false;
    int timerObjectToAffectIndexLast = 0;

    public bool isActivated = false;

    public GameObject VisualLevelCounterPrefab;
    VisualLevelCounter visualLevelCounter;
    internal TextMesh textForLvl;

    public GameObject TimerGameObjectPrefab;

    /// <summary>
    /// Thickness of both bars and size of the cap; it is also used to lower the bars by half a
    /// thickness from the top edge.
    /// </summary>
    public float scaleOfLine = 2.1f;

    /// <summary>
    /// FlashColorLine can replace this with the leading player's colour, so it changes during play.
    /// </summary>
    public Color lineBaseColor =  Color.red;
    public Color lineFlashColorCombo =  Color.white;
    public Color lineFlashColorBlock =  Color.white;
    /// <summary>
    /// Limits the closing beeps to one per second; see PlaySound.
    /// </summary>
    private bool canPlayBeep = true;

    void Start()
    {
        // Menus have no RoundTimer text or bars to drive, so nothing is set up.
        if (GameModeManager.Instance.isMenu)
            return;

        textForLvl = RoundTimer.Instance.transform.GetChild(0).GetComponent<TextMesh>();

        // Runs outside single player as well, so the level text can show the preset level; the
        // bars are spawned only in single player.
        SetMode();
        if (!GameModeManager.Instance.isSinglePlayer)
            return;

        // SpawnTimer must run before ResetTimer, because ResetTimer uses the bar transforms and
        // renderers that SpawnTimer assigns.
        SpawnTimer();

        ResetTimer();
        ActivateTimer();
    }


    public void LaunchSinglePlayer()
    {
    }
    /// <summary>
    /// With no matching preset this returns early and leaves the earlier or default values and the
    /// level text unchanged. ResetRoundTimer calls it again, so level and padding go back to their
    /// preset values each round.
    /// </summary>
    void SetMode()
    {
        int indexToSet =-1;
        for (int i = 0; i < SinglePlayerPresets.Count; i++)
        {
            if (SinglePlayerPresets[i].Difficulty == GameModeManager.Instance.LineTimeDifficultyChosen)
            {
                indexToSet = i;
            }
        }

        if (indexToSet == -1)
            return;

        TimerMax = SinglePlayerPresets[indexToSet].TimerMax;
        CurrentLevel = SinglePlayerPresets[indexToSet].Level;
        BlocksToClearBetweenLevels = SinglePlayerPresets[indexToSet].BlocksToClearLevel;
        counterRowColumn = SinglePlayerPresets[indexToSet].CounterRowColumn;
        numberOfBlockForMaxTimerDrop = SinglePlayerPresets[indexToSet].NumberOfBlocksForMaxTimeDrop;
        maxTimerDrop = SinglePlayerPresets[indexToSet].maxTimerDrop;
        SpeedOfTimerPerLevel = SinglePlayerPresets[indexToSet].SpeedOfTimerPerLevel;
        LevelUpPadding = SinglePlayerPresets[indexToSet].LevelUpPadding;
        singleBlockTimeDrop = SinglePlayerPresets[indexToSet].SingleBlockTimeDrop;
        // Example: a curve value of 0.5 at this level plus base speed 1 makes the timer advance
        // 1.5 units per second, before the phase multipliers are applied.
        TimerSpeedCur = SpeedOfTimerPerLevel.Evaluate(CurrentLevel) + TimerSpeedBase;

        textForLvl.text = "Lvl " + CurrentLevel.ToString() ;
    }

    /// <summary>
    /// Creates the level counter and sizes it by counterRowColumn; the fixed world position
    /// replaces the spawn position except for depth.
    /// </summary>
    void SpawnCounter()
    {
        GameObject VLevelCounterGO = Instantiate(VisualLevelCounterPrefab, textForLvl.transform.position, Quaternion.identity)as GameObject;
        visualLevelCounter = VLevelCounterGO.GetComponent<VisualLevelCounter>();
        VLevelCounterGO.transform.position = new Vector3(12.23f, 16.77f, VLevelCounterGO.transform.position.z);
        visualLevelCounter.SetCounters(counterRowColumn);
    }

    /// <summary>
    /// Instantiates the same prefab twice. Child 0 of each copy is the bar whose scale and colour
    /// the other methods change, and only the first copy's sprite is kept as the cap.
    /// </summary>
    void SpawnTimer()
    {
        //spawn left -> right
        GameObject gameObjectLeftToRight = Instantiate(TimerGameObjectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        TimerObject = gameObjectLeftToRight.transform.GetChild(0);
        TimerObjectParent = gameObjectLeftToRight.transform;
        timerRenderer = TimerObject.GetComponent<Renderer>();

        timerBoutRond = gameObjectLeftToRight.GetComponentInChildren<SpriteRenderer>().gameObject.transform;
        timerBoutRondRenderer = timerBoutRond.GetComponent<SpriteRenderer>();

        //spawn right -> left
        GameObject gameObjectRightToLeft = Instantiate(TimerGameObjectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        TimerObjectRightToLeft = gameObjectRightToLeft.transform.GetChild(0);
        TimerObjectParentRightToLeft = gameObjectRightToLeft.transform;
        timerRendererRightLeft = TimerObjectRightToLeft.GetComponent<Renderer>();
    }

    public void ResetRoundTimer()
    {
        SetMode();
        ResetTimer();
    }

    /// <summary>
    /// Stopping this object's tweens means RestartTimer will not fire, so the push-back flags are
    /// cleared here directly.
    /// </summary>
    public void ResetTimer()
    {
        iTween.Stop(gameObject);
        isGoingToTargetTimer = false;
        isBlockGoingToTargetTimer = false;

        TimeForTimerObject = Screen.width * TimerMax;
        // World width seen by the orthographic camera: orthographicSize is half the height, so
        // double it and multiply by the aspect. Example: size 5 at 1920x1080 gives about 17.78,
        // which is halved to 8.89 per bar.
        TimerObjectMaxSize = Camera.main.orthographicSize * 2 * Screen.width / Screen.height;
        TimerObjectMaxSize = TimerObjectMaxSize / 2;

        TimerObject.transform.localScale = Vector3.zero;
        TimerObject.transform.localScale = new Vector3(0, scaleOfLine, 0);
        timerBoutRond.localScale = new Vector3(scaleOfLine, scaleOfLine, 0);

        // Viewport (0,1) is the top-left corner at depth 5. The next line lowers the pivot by half
        // a bar thickness so the bar's top sits on the screen edge, and moves it slightly forward
        // on z.
        TimerObjectParent.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 5));
        TimerObjectParent.transform.position = new Vector3(TimerObjectParent.transform.position.x, TimerObjectParent.transform.position.y - scaleOfLine / 2, -0.1f);

        TimerCurrent = 0;

        timerRenderer.material.color = lineBaseColor;

        timerBoutRond.transform.localPosition = Vector3.zero;

        TimerObjectRightToLeft.transform.localScale = Vector3.zero;
        TimerObjectRightToLeft.transform.localScale = new Vector3(0, scaleOfLine, 0);

        // Same layout, mirrored at viewport (1,1), the top-right corner.
        TimerObjectParentRightToLeft.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 5));
        TimerObjectRightToLeft.GetComponent<Renderer>().material.color = lineBaseColor;
        TimerObjectParentRightToLeft.transform.position = new Vector3(TimerObjectParentRightToLeft.transform.position.x, TimerObjectParentRightToLeft.transform.position.y - scaleOfLine / 2, -0.1f);


        startingPosTimerRight = GridManager.Instance.GridMarkerTopRight.transform.position.x;
    }

    public void ActivateTimer()
    {
        isActivated = true;
    }

    /// <summary>
    /// During a push-back tween, the tween sets TimerCurrent, so advancing it here as well would
    /// conflict with the tween. The bars are still redrawn every frame.
    /// </summary>
    void Update()
    {
        if (isActivated)
        {
            if (!isGoingToTargetTimer && !isBlockGoingToTargetTimer)
            {
                TimerUpdate();
            }
            SetTimerVisual();
        }
    }

    /// <summary>
    /// Shows the remaining timer units in the text unless a level-up is showing. Below 5 it keeps
    /// two decimals, so 3.14159 shows 3.14; otherwise it rounds to whole units, so 12.6 shows 13.
    /// </summary>
    void UpdateTimerText() {
        if (isLevelingUp)
            return;

        float timeLeft = TimerMax - TimerCurrent;

        if (timeLeft < 5)
        {
            timeLeft = Mathf.Round(timeLeft * 100) / 100;
        }
        else
        {
            timeLeft = Mathf.Round(timeLeft * 1) / 1;
        }
       textForLvl.text = timeLeft.ToString();
    }

    bool PumpLineEnding = false;
    bool PumpLineEndingCritical = false;
    float pumpValue;

    void TimerUpdate()
    {
        float timeSpeedMultiplier = 1;

        // Above 75% the slow alpha pulse starts once. The flag keeps it from restarting every
        // frame and is cleared when the fraction drops back, for example after a push-back.
        if (TimerCurrent / TimerMax > 0.75)
        {
            if (!PumpLineEnding && !PumpLineEndingCritical)
            {
                FlashAlphaLoop(0.55f, 0.5f);
                AnimGrowLineLoop(1.5f);
                PumpLineEnding = true;
            }
        }
        else
        {
            PumpLineEnding = false;
            PumpLineEndingCritical = false;
        }

        if (TimerCurrent / TimerMax > 0.9f)
        {

            // Entering the critical zone stops the slow pulse first, so the faster and stronger
            // pulse replaces it instead of running alongside it.
            if (!PumpLineEndingCritical)
            {
                iTween.Stop(gameObject);
                iTween.Stop(TimerObject.gameObject);
                iTween.Stop(TimerObjectRightToLeft.gameObject);
                FlashAlphaLoop(0.85f, 0.2f);
                AnimGrowLineLoop(3.0f);
                PumpLineEndingCritical = true;
            }

            timeSpeedMultiplier = 0.5f;
        }
        else
        {
            PumpLineEndingCritical = false;
        }

        // Later checks overwrite the multiplier: below 0.9 the timer runs at 1.5x, between 0.9 and
        // 0.985 at 0.5x, and above 0.985 at 0.2x. With TimerMax 60 it slows at 54 and slows
        // further after 59.1.
        if (TimerCurrent / TimerMax < 0.9)
        {
            timeSpeedMultiplier = 1.5f;
        }
        if (TimerCurrent / TimerMax > 0.985)
        {
            timeSpeedMultiplier = 0.2f;
        }

        TimerBeepVerification();

        // Example: a 0.016 s frame at speed 1.5 and multiplier 1.5 adds 0.036.
        TimerCurrent += Time.deltaTime * TimerSpeedCur* timeSpeedMultiplier;

        if (TimerCurrent >= TimerMax)
        {
            // -1 means no winner has been recorded, and index 0 is set only in that case, so an
            // existing winner is kept.
            if (ScoreManager.Instance.currentWinner == -1)
            {
                ScoreManager.Instance.currentWinner = 0;
            }

            StopTimerAnimations();
            // Clearing isActivated stops Update from calling TimerUpdate, so the end sound and
            // EndRound run once.
            isActivated = false;
            SoundManager.Instance.StartSound(SoundManager.Instance.TimerSoundEnd, false);
            RoundEndManager.Instance.EndRound();
        }
    }

    /// <summary>
    /// Converts the remaining units to seconds at the level speed, leaving out the phase
    /// multiplier. A beep starts when between 0.1 and 3 seconds remain.
    /// </summary>
    public void TimerBeepVerification()
    {
        float timeLeft = (TimerMax - TimerCurrent) / TimerSpeedCur;
        if (timeLeft <= 3f && timeLeft >= 0.1f && canPlayBeep)
        {
            StartCoroutine(PlaySound());
        }
    }

    /// <summary>
    /// Keeps canPlayBeep false for one scaled second, so at most one beep starts per second.
    /// </summary>
    IEnumerator PlaySound()
    {
        canPlayBeep = false;
        SoundManager.Instance.StartSound(SoundManager.Instance.TimerSound, false);
        yield return new WaitForSeconds(1f);
        canPlayBeep = true;
    }
    
    void StopTimerAnimations()
    {
        iTween.Stop(gameObject);
        iTween.Stop(TimerObject.gameObject);
        iTween.Stop(TimerObjectRightToLeft.gameObject);
    }

    /// <summary>
    /// Stopping every tween first also ends the warning pulses and leaves a single tween writing
    /// TimerCurrent.
    /// </summary>
    void TweenTimerBack(float timeToTake)
    {
        iTween.Stop(gameObject);
        iTween.Stop(TimerObject.gameObject);
        iTween.Stop(TimerObjectRightToLeft.gameObject);

        // Tweens TimerCurrent from its value to the target through TimerBack; RestartTimer clears
        // isGoingToTargetTimer and isBlockGoingToTargetTimer when it completes.
        iTween.ValueTo(gameObject, iTween.Hash(
            "time", timeToTake,
            "from", TimerCurrent,
            "to", TimerCurrentTarget,
            "onupdate", "TimerBack",
            "easetype", iTween.EaseType.easeOutSine,
            "onupdatetarget", gameObject,
            "oncomplete", "RestartTimer"
        ));
    }

    void TimerBack(float time)
    {
        TimerCurrent = time;
    }

    /// <summary>
    /// iTween calls this on completion; clearing both flags lets Update call TimerUpdate again.
    /// </summary>
    void RestartTimer()
    {
        isGoingToTargetTimer = false;
        isBlockGoingToTargetTimer = false;
    }

    /// <summary>
    /// Both bars scale linearly with TimerCurrent. A bar scales around its centre, so moving it by
    /// half its length keeps its inner end on the pivot; the right bar moves the negative way so it
    /// grows leftward. Example: 30 of 60 with a maximum of 8.89 gives length 4.44, centre 2.22 and
    /// cap 4.44.
    /// </summary>
    void SetTimerVisual()
    {
        float xSize = TimerCurrent * TimerObjectMaxSize / TimerMax;
        TimerObject.transform.localScale = new Vector3(xSize, TimerObject.transform.localScale.y, TimerObject.transform.localScale.z);
        TimerObject.transform.localPosition = new Vector3(xSize / 2, 0, 0);
        timerBoutRond.transform.localPosition = new Vector3(xSize, 0, 0);

        TimerObjectRightToLeft.transform.localScale = new Vector3(xSize, TimerObject.transform.localScale.y, TimerObject.transform.localScale.z);
        TimerObjectRightToLeft.transform.localPosition = new Vector3(-xSize / 2, 0, 0);
    }

    /// <summary>
    /// Point-cap mode has no push-back and no level-ups. Example: with 20 and 15, a 6-cube combo at
    /// 30 gives a target of 22.
    /// </summary>
    public void ComboEnded(ComboMain combo)
    {
        if (GameModeManager.Instance.isPointCapMode)
            return;

        if (GameModeManager.Instance.isSinglePlayer)
        {
            TimerCurrentTarget = Mathf.Clamp(TimerCurrent - combo.cubesInCombo.Count * maxTimerDrop / numberOfBlockForMaxTimerDrop, 0, TimerMax);
            isGoingToTargetTimer = true;
            TweenTimerBack(1);
            AnimGrowLine(2.25f, 0.4f);
            FlashColorLine(lineFlashColorCombo, 0.4f);

            // Cleared so the warning pulses can start again if the timer crosses their thresholds
            // again after the push-back.
            PumpLineEnding = false;
            PumpLineEndingCritical = false;

        }

        CheckForLevelUp(combo);
    }

    /// <summary>
    /// Ignored during a combo push-back so the short block tween does not replace it, though a
    /// running block tween is replaced. Each block removes singleBlockTimeDrop, 2.5 by default,
    /// over 0.3 seconds.
    /// </summary>
    public void BlockAdded()
    {
        if (isGoingToTargetTimer)
            return;

        TimerCurrentTarget = Mathf.Clamp(TimerCurrent - singleBlockTimeDrop, 0, TimerMax);
        isBlockGoingToTargetTimer = true;
        TweenTimerBack(0.3f);
        AnimGrowLine(2.25f, 0.3f);
        FlashColorLine(lineFlashColorBlock, 0.3f);

        PumpLineEnding = false;
        PumpLineEndingCritical = false;
    }

    void AnimGrowLineLoop(float scale)
    {
    }

    void AnimGrowLine(float sizeToGo, float timeToTake)
    {
    }

    /// <summary>
    /// Fades the alpha of both bars back and forth in a ping-pong loop until iTween.Stop ends it.
    /// </summary>
    void FlashAlphaLoop(float alpha, float time)
    {
        iTween.FadeTo(TimerObject.gameObject, iTween.Hash("alpha", alpha, "time", time,  "looptype", iTween.LoopType.pingPong));
        iTween.FadeTo(TimerObjectRightToLeft.gameObject, iTween.Hash("alpha", alpha, "time", time, "looptype", iTween.LoopType.pingPong));
    }

    /// <summary>
    /// Tweens the colour from its current value to colorToGo, and starts a second tween back to
    /// lineBaseColor at half the duration; both go through TweenColor. In single player with a
    /// current winner, lineBaseColor first becomes that player's colour at alpha 0.16, and this
    /// colour stays for later flashes.
    /// </summary>
    void FlashColorLine(Color colorToGo, float timeToTake)
    {
        Color col = timerRenderer.material.color;

        if (PlayerDataLocal.modePick == ModePicked.singlePlayer)
        {
            int winner = ScoreManager.Instance.GetCurrentWinner();
            if(winner >= 0)
            {
            Color c = PlayerColorsManager.Instance.playerColors[winner].playerColorSat;

               lineBaseColor   = new Color(c.r, c.g, c.b, 0.16f);
            }
            
        }

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", col,
            "to", colorToGo,
            "time", timeToTake,
            "onupdate", "TweenColor",
            "onupdatetarget", gameObject
            ));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", colorToGo,
            "to", lineBaseColor,
            "time", timeToTake,
            "onupdate", "TweenColor",
            "onupdatetarget", gameObject,
            "delay", timeToTake / 2
            ));
    }

    void ScaleUpLine(float lineSize)
    {
        TimerObject.transform.localScale = new Vector3(TimerObject.transform.localScale.x, lineSize, TimerObject.transform.localScale.z);
        timerBoutRond.localScale = new Vector3(lineSize, lineSize,lineSize);
    }

    /// <summary>
    /// Applies each tweened colour to both bars and the cap.
    /// </summary>
    void TweenColor(Color color)
    {
        timerRenderer.material.color = color;
        timerRendererRightLeft.material.color = color;
        timerBoutRondRenderer.color = color;
    }

    void CheckForLevelUp(ComboMain combo)
    {
        if (GameModeManager.Instance.isCharacterSelect)
            return;

        if (!GameModeManager.Instance.isSinglePlayer)
            return;

        CurrentBlocksCleared += combo.cubesInCombo.Count;

        // The counter is reset to 0 rather than reduced, so extra cubes are lost: with 15 needed,
        // 12 plus a 6-cube combo makes 18 and starts over at 0.
        if (CurrentBlocksCleared >= BlocksToClearBetweenLevels)
        {
            StartCoroutine("ToggleLevelUp");

            CurrentBlocksCleared = 0;
            // Padding is used up first: with padding 2, the first two thresholds only decrement it
            // and the third raises the level. ToggleLevelUp runs on every threshold.
            if (LevelUpPadding > 0)
            {
                LevelUpPadding--;
                return;
            }

            CurrentLevel++;

            if (textForLvl != null)
            {
                iTween.PunchScale(textForLvl.gameObject, new Vector3(8, 8, 8), 5);
                iTween.PunchPosition(textForLvl.gameObject, iTween.Hash("y", -10, "time", 5f));
            }
            SoundManager.Instance.StartSound(SoundManager.Instance.TimerSound, false);
            TimerSpeedCur = SpeedOfTimerPerLevel.Evaluate(CurrentLevel) + TimerSpeedBase;

            if (textForLvl != null)
            {
                textForLvl.text = "Lvl " + CurrentLevel.ToString();
            }
        }
    }

    /// <summary>
    /// True for 3.5 scaled seconds after each threshold, and UpdateTimerText skips its update
    /// during that time.
    /// </summary>
    bool isLevelingUp = false;
    IEnumerator ToggleLevelUp()
    {
        isLevelingUp = true;
        yield return new WaitForSeconds(3.5f);
        isLevelingUp = false;
    }
    float startingPosTimerRight;
}
