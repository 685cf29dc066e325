using UnityEngine;

/// <summary>
/// Shows the solo table on name meshes whose score meshes are found as a child named "Score".
/// </summary>
public class HighScores : MonoBehaviour
{

    //the values need to be attached to the specific sintextmeshes, then this will pull them
    public TextMesh[] names;
    private TextMesh[] scores;

    //------DEBUG

    public bool applyScores;

    void Start()
    {
        GetScoresText();
        ResetScores();
    }

    void Update()
    {
        if (applyScores)
        {
            ApplyHighScoresNames();
            ApplyHighScoresScores();
            applyScores = false;
        }
    }

    /// <summary>
    /// Assumes HighScoresManager.names holds at least as many entries as there are name meshes.
    /// </summary>
    public void ApplyHighScoresNames()
    {
        int i = 0;
        //set the values of all highscores
        foreach (TextMesh t in names)
        {
            t.text = HighScoresManager.names[i];
            i++;
        }
    }

    public void ApplyHighScoresScores()
    {
        //set the values of all highscores
        for (int i = 0; i < scores.Length; i++)
        {
            scores[i].text = HighScoresManager.scores[i].ToString();
        }
    }
    //find the score textmeshes starting from their corresponding name textmesh
    void GetScoresText()
    {
        //initialize the array
        scores = new TextMesh[names.Length];
        //for each highscore entry
        for (int i = 0; i < names.Length; i++)
        {
            //each score is a child of the original name textmesh
            scores[i] = names[i].transform.FindChild("Score").GetComponent<TextMesh>();
        }
    }

    void ResetScores()
    {
        for (int i = 0; i < scores.Length; i++)
        {
            scores[i].text = "--";
            names[i].text = "-----";
        }

    }
}
