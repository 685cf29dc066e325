/*
 * Draws and animates one combo's link: a LineRenderer from the combo's target point towards the
 * winning player, ended by an arrow sprite. SetLineOn builds the line and arrow, sizes them from
 * the combo's points and picks a state. Update then redraws the line each frame according to that
 * state. On a steal, the Steal coroutine flashes between the previous and new owner's colours,
 * switches to SwitchPlayer so the line end slides to the new owner, and then settles on
 * FollowWinner. SetLineOff hides everything and sets the state to Destroyed.
 */
using UnityEngine;
using System.Collections;

public class ComboLineLink : MonoBehaviour
{
    private enum LinkState
    {
        Stealing,
        FollowWinner,
        SwitchPlayer,
        Destroyed,
        WinningPoints
    }

    /// <summary>
    /// Chooses what Update draws. Its default is Stealing, which reads arrowEndOfLine, so SetLineOn
    /// must run before the first Update, as AddLineLink ensures.
    /// </summary>
    private LinkState linkState;

    #region variables
    internal LineRenderer thisLine;
    internal bool isLineFollowingPlayer;
    internal float scaleFactorLine; // 1 -> 3

    internal Vector3 posOfPlayerForLine;
    internal Vector3 newPosForPlayerLine;
    internal bool isLineArrivedOnPlayer;

    internal bool isLineEndingFX;
    internal float timerFX;
    internal float timerMaxFX = 1.2f;

    internal GameObject arrowEndOfLine;
    internal ComboMain ComboRef;

    #endregion





	private bool isSwitchingPlayer;
	private bool hasCatchedUp;
	private bool hasCatchedUpSecond;


    internal int currentIntPlayer = -10;

    private float timer;


    /// <summary>
    /// Zero-based index of the owner a steal took the combo from, unlike ComboRef.playerWinning,
    /// which is one-based.
    /// </summary>
    private int lastPlayerWinning;
    private bool isSteal;

    Color lastLineColor;
    Color lastArrowColor;

    Color curlineColor;
    Color curArrowColor;


    void Start()
    {
        if (ComboRef == null)
        {
            ComboRef = GetComponent<ComboMain>();
        }

        hasCatchedUp = true;
    }


    void Update()
    {
        // Player positions are re-read every frame, so the line tracks moving players.
        // FollowWinner and WinningPoints use ComboRef.playerWinning minus one, so an ownership
        // change shows on the next frame, while Stealing stays on the previous owner. Only
        // FollowWinner and Stealing update the arrow's visibility.
        switch (linkState)
        {
            case LinkState.FollowWinner:
                // Update Line Pos
                UpdateLinePos(Singleton<PlayerManager>.Instance.playersInstance[ComboRef.playerWinning - 1].transform.position, ComboRef.positionOfCubeForTarget);
                // Update Arrow
                ArrowRelativeToDistance(Singleton<PlayerManager>.Instance.playersInstance[ComboRef.playerWinning - 1].transform.position, ComboRef.positionOfCubeForTarget);
                break;
            case LinkState.Stealing:
                // Update Line Pos
                UpdateLinePos(Singleton<PlayerManager>.Instance.playersInstance[lastPlayerWinning].transform.position, ComboRef.positionOfCubeForTarget);
                // Update Arrow
                ArrowRelativeToDistance(Singleton<PlayerManager>.Instance.playersInstance[lastPlayerWinning].transform.position, ComboRef.positionOfCubeForTarget);
                break;
            case LinkState.SwitchPlayer:
                SwitchingPlayer();
                break;
            case LinkState.WinningPoints:
                UpdateLinePos(Singleton<PlayerManager>.Instance.playersInstance[ComboRef.playerWinning - 1].transform.position, ComboRef.positionOfCubeForTarget);
                break;
            case LinkState.Destroyed:
                break;
            default:
                break;
        }
    }

    Vector3 lerpPos;
    /// <summary>
    /// Eases the line end towards the current winner: each frame lerpPos covers deltaTime*4.5 of
    /// the remaining gap, about 7.5% at 60 frames per second, so it approaches without snapping.
    /// Steal seeds lerpPos with the previous owner's position first.
    /// </summary>
    void SwitchingPlayer()
    {
        lerpPos = Vector3.Lerp(lerpPos, Singleton<PlayerManager>.Instance.playersInstance[ComboRef.playerWinning - 1].transform.position, Time.deltaTime * 4.5f);
        UpdateLinePos(lerpPos, ComboRef.positionOfCubeForTarget);
    }

    /// <summary>
    /// Runs six 0.2 second flashes, 1.2 seconds in all. Each flash alternates the previous owner's
    /// colour at double width with the new owner's colour at normal width, and scaleFactorLine is
    /// restored after each one.
    /// </summary>
    IEnumerator Steal()
    {
        float originalScaleFactor = scaleFactorLine;

        Color lastColor = Singleton<PlayerColorsManager>.Instance.playerColors[lastPlayerWinning].playerColorSat;
        Color curColor = Singleton<PlayerColorsManager>.Instance.playerColors[ComboRef.playerWinning - 1].playerColorSat;

        for (int i = 0; i < 6; i++)
        {
            yield return new WaitForSeconds(0.1f);
            scaleFactorLine = originalScaleFactor * 2;
            thisLine.material.SetColor("_TintColor", lastColor);
            arrowEndOfLine.GetComponent<SpriteRenderer>().color = lastColor;
            thisLine.SetWidth(0.2f * scaleFactorLine, 0.2f * scaleFactorLine);
            arrowEndOfLine.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f) * scaleFactorLine;

            yield return new WaitForSeconds(0.1f);
            scaleFactorLine = originalScaleFactor;
            thisLine.material.SetColor("_TintColor", curColor);
            arrowEndOfLine.GetComponent<SpriteRenderer>().color = curColor;
            thisLine.SetWidth(0.2f * scaleFactorLine, 0.2f * scaleFactorLine);
            arrowEndOfLine.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f) * scaleFactorLine;

            // After the third flash, 0.6 seconds in, the line end starts sliding from the previous
            // owner to the new one while the flashing goes on.
            if (i == 2)
            {
                lerpPos = Singleton<PlayerManager>.Instance.playersInstance[lastPlayerWinning].transform.position;
                linkState = LinkState.SwitchPlayer;
            }
        }
        
        // After flashing, the tint drops to alpha 0.12, the faded look SetLineOn uses, and 0.7
        // seconds later the line follows the winner directly.
        curColor = new Color(curColor.r, curColor.g, curColor.b, 0.12f);
        thisLine.material.SetColor("_TintColor", curColor);

        yield return new WaitForSeconds(0.7f);
        
        linkState = LinkState.FollowWinner;
    }



    /// <summary>
    /// Repeats the texture in proportion to line length and inversely to thickness. Example: a 3.5
    /// unit line at factor 1 gets 3.5*55/11 = 17.5 repeats; at factor 2 it gets 8.75.
    /// </summary>
    void UpdateLineScale(Vector3 posPlayer, Vector3 posCombo)
    {
        float distance = Vector3.Distance(posPlayer, posCombo);
        thisLine.GetComponent<Renderer>().material.mainTextureScale = new Vector2(distance * 55 / 11 / scaleFactorLine, 1);
    }

    void UpdateLinePos(Vector3 posPlayer, Vector3 posCombo)
    {
        Vector3 normalized = Vector3.Normalize(posPlayer - posCombo);
        Vector3 newPosEndLine = posPlayer - (normalized * 1.5f);

        thisLine.SetPosition(0, posCombo);

        newPosEndLine = new Vector3(newPosEndLine.x, newPosEndLine.y, newPosEndLine.z + 0.1f);
        thisLine.SetPosition(1, newPosEndLine);

        arrowEndOfLine.transform.position = new Vector3(newPosEndLine.x, newPosEndLine.y, -0.1f);
        // Points the arrow's right axis from the line end back towards the combo, flattened to the
        // XY plane.
        arrowEndOfLine.transform.right = Vector3.Normalize(new Vector3(posCombo.x, posCombo.y, 0) - new Vector3(newPosEndLine.x, newPosEndLine.y, 0));

        UpdateLineScale(newPosEndLine, posCombo);
    }


    /// <summary>
    /// Hides the arrow when the player is within 3 units of the combo point, inclusive, and shows
    /// it otherwise. The distance uses the player position, not the shortened line end, and the
    /// activeSelf checks avoid redundant SetActive calls.
    /// </summary>
    void ArrowRelativeToDistance(Vector3 posPlayer, Vector3 posCombo)
    {
        if (Vector3.Distance(posPlayer, posCombo) <= 3f)
        {
            if (arrowEndOfLine.activeSelf)
            {
                arrowEndOfLine.SetActive(false);
            }
        }
        else
        {
            if (!arrowEndOfLine.activeSelf)
            {
                arrowEndOfLine.SetActive(true);
            }
        }
    }

    void UpdateLine()
    {
    }

  
    #region set line
    public void SetLineOnStart()
    {
        SetLineOn();
    }

    // set indefinetly
    public void SetLineOn()
    {
        // playerWinning is one-based, while the player and colour arrays are zero-based.
        currentIntPlayer = ComboRef.playerWinning - 1;

        // Copies playerWinningBefore from the first cube, in HashSet order, whose last-block
        // reference differs, then stops. If none differs, the current value stays.
        foreach (CubeState c in ComboRef.cubesInCombo)
        {
            if (c.lastBlockAddedRef != ComboRef.lastBlockAdded)
            {
                ComboRef.lastBlockAdded.playerWinningBefore = c.lastBlockAddedRef.playerWinningBefore;
                break;
            }
        }

        // A steal means the previous owner differs from the current one and isn't -1, the value
        // for no previous owner. The arrow then spawns at the previous owner instead of the
        // winner.
        if (ComboRef.lastBlockAdded.playerWinningBefore == ComboRef.lastBlockAdded.playerWinning || ComboRef.lastBlockAdded.playerWinningBefore == -1)
        {
            isSteal = false;
            newPosForPlayerLine = Singleton<PlayerManager>.Instance.playersInstance[ComboRef.lastBlockAdded.playerWinning - 1].transform.position;
        }
        else 
        {
            newPosForPlayerLine = Singleton<PlayerManager>.Instance.playersInstance[ComboRef.lastBlockAdded.playerWinningBefore - 1].transform.position;
            lastPlayerWinning = ComboRef.lastBlockAdded.playerWinningBefore - 1;
            isSteal = true;
        }

        if (thisLine == null)
        {
            thisLine = gameObject.AddComponent<LineRenderer>();
        }
        thisLine.enabled = true;
        thisLine.material = Singleton<ComboFxManager>.Instance.ComboLineMat;

        Color colorTemp = Singleton<PlayerColorsManager>.Instance.playerColors[ComboRef.playerWinning - 1].playerColorSat;
        // The line is drawn faded at alpha 0.12, while the arrow uses the same colour at full
        // alpha.
        colorTemp = new Color(colorTemp.r, colorTemp.g, colorTemp.b, 0.12f);
        thisLine.material.SetColor("_TintColor", colorTemp);

        curlineColor = colorTemp;

        // A new arrow is created on every call, in place of the earlier one.
        if (arrowEndOfLine != null)
            Destroy(arrowEndOfLine);
        arrowEndOfLine = Instantiate(Singleton<FXManager>.Instance.EndOfComboLink, newPosForPlayerLine, Quaternion.identity) as GameObject;
        arrowEndOfLine.GetComponent<LineTrianglePatch>().comboLine = this;
        colorTemp = new Color(colorTemp.r, colorTemp.g, colorTemp.b, 1f);
        arrowEndOfLine.GetComponent<SpriteRenderer>().color = colorTemp;

        curArrowColor = colorTemp;



        #region thickness of line depending on amt of points
        // Thickness steps with combo points: below 10 gives factor 1, 10 to 19 gives 2, and 20 and
        // up gives 3. Example: 15 points gives a 0.4 wide line and an arrow at scale 0.8.
        if (ComboRef.comboPoints < 10)
        {
            scaleFactorLine = 1;
        }
        else if (ComboRef.comboPoints >= 10 && ComboRef.comboPoints < 20)
        {
            scaleFactorLine = 2;
        }
        else if (ComboRef.comboPoints >= 20)
        {
            scaleFactorLine = 3;
        }

        thisLine.SetWidth(0.2f * scaleFactorLine, 0.2f * scaleFactorLine);
        arrowEndOfLine.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f) * scaleFactorLine;
        #endregion

        isLineFollowingPlayer = true;

        // The coroutine is started by name and then sets linkState itself. Without a steal, the
        // line follows the winner at once.
        if (isSteal)
        {
            linkState = LinkState.Stealing;
            StartCoroutine("Steal");
        }
        else
        {
            linkState = LinkState.FollowWinner;
        }
    }
    #endregion

    #region turn off / kill
    /// <summary>
    /// Needs SetLineOn to have run, since it dereferences arrowEndOfLine and thisLine. The
    /// components are only disabled, so a later SetLineOn shows the line again.
    /// </summary>
    public void SetLineOff()
    {
        linkState = LinkState.Destroyed;
        isLineArrivedOnPlayer = false;
        isLineFollowingPlayer = false;
        arrowEndOfLine.SetActive(false);
        thisLine.enabled = false;
    }
    #endregion
}
