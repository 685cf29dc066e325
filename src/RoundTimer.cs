/*
 * Counts the round down one second at a time when the game mode uses a timer, and shows it as
 * m:ss. From ten seconds on it plays tick sounds and flashes the text. Once the count reaches zero
 * and ScoreManager reports a current winner, the round end is requested a single time, one second
 * later. Pausing calls StopTimer and ActivateTimer, which stop and restart the countdown coroutine
 * by name.
 */
using System.Collections;
using UnityEngine;

public class RoundTimer : Singleton<RoundTimer>
{
    private TextMesh textMesh;
    internal int timer = 90;
    private int timerStart;
    private int min;
    private int sec;
    private string minText;
    private string secText;
    private bool once;
    public bool isActivated;

    // Use this for initialization
    void Start()
    {
        // In the menu nothing is set up: textMesh stays null and isActivated stays false, so
        // Update does nothing.
        if (Singleton<GameModeManager>.Instance.isMenu) return;

        textMesh = GetComponentInChildren<TextMesh>();

        if (!Singleton<GameModeManager>.Instance.isTimerMode)
        {
            GetComponent<RoundTimer>().enabled = false;
            textMesh.text = string.Empty;
        }
        else
        {
            // timerStart keeps the configured length for ResetTimer.
            timer = Singleton<GameModeManager>.Instance.timer;
            timerStart = timer;
            ActivateTimer();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isActivated)
        {
            ParseSeconds();
            ViewTime();
            CheckForRoundEnd();
        }
    }

    public void StopTimer()
    {
        isActivated = false;
        // The part of a second already waited is dropped; restarting begins a fresh 1 s wait from
        // the current value.
        StopCoroutine("TimerDown");
    }

    public void ActivateTimer()
    {
        isActivated = true;
        StartCoroutine("TimerDown");
    }

    public IEnumerator TimerDown()
    {
        while (timer > 0)
        {
            if (!isActivated)
            {
                break;
            }
            // Cleared on every tick while time remains, so after ResetTimer and ActivateTimer the
            // round end can be requested again.
            once = false;
            yield return new WaitForSeconds(1f);
            timer -= 1;
            // The red and white flash starts once at 10 and keeps itself going. The ticks,
            // background flash and punch run for each value from 10 down to 1.
            if (timer == 10)
            {
                StartCoroutine(FlashColorText());
            }
            if (timer <= 10 && timer != 0)
            {
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.TimerSound, false);
                Singleton<HUDManager>.Instance.StartCoroutine("FlashBackGround");
                FlashAtTen();
            }
            if (timer == 0)
            {

                iTween.Stop(textMesh.gameObject);
                textMesh.gameObject.transform.localScale = Vector3.one;
                Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.TimerSoundEnd, false);
            }
        }
    }

    private void CheckForRoundEnd()
    {
        // Runs every frame from Update, so at zero with no winner yet, it keeps waiting until
        // someone leads.
        if (timer <= 0)
        {
            //check if anyone has a score higher then 0
            if (Singleton<ScoreManager>.Instance.currentWinner == -1) return;
            if (once) return;

            StartCoroutine("StartRoundEnd");
            once = true;
        }
    }

    private IEnumerator StartRoundEnd()
    {
        yield return new WaitForSeconds(1f);
        Singleton<RoundEndManager>.Instance.EndRound();
    }

    private void ParseSeconds()
    {
        // Integer maths: 75 gives min 1 and sec 15, and 65 shows as 1:05 through the zero padding
        // below.
        min = Mathf.FloorToInt(timer / 60);
        sec = timer - (min * 60);
    }

    private void ViewTime()
    {
        minText = min.ToString();
        secText = sec.ToString();

        if (sec < 10)
        {
            textMesh.text = minText + ":0" + secText;
        }
        else
        {
            textMesh.text = minText + ":" + secText;
        }
    }

    public void ResetTimer()
    {
        // Only restores the value; counting resumes only if ActivateTimer is called.
        timer = timerStart;
    }

    private void FlashAtTen()
    {
        if (timer <= 10 && timer > 0)
        {
            iTween.PunchScale(textMesh.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.5f);
        }
    }

    private IEnumerator FlashColorText()
    {
        textMesh.color = Color.red;
        yield return new WaitForSeconds(0.2f);
        textMesh.color = Color.white;
        yield return new WaitForSeconds(0.2f);
        // Each cycle takes 0.4 s. Once the timer is outside 1 to 10, it stops the tweens and
        // restores the text's scale and white colour.
        if (timer <= 10 && timer > 0)
        {
            StartCoroutine(FlashColorText());
        }
        else
        {
            iTween.Stop(textMesh.gameObject);
            textMesh.gameObject.transform.localScale = Vector3.one;
            textMesh.color = Color.white;
        }
    }
}
