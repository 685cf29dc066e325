/*
 * Keeps the coop top-ten table as static, index-aligned name and score lists in descending score
 * order, stored through the coop fields of PlayerData and GameSave. It has no Start or OnEnable;
 * HighScoresManager calls its public LoadScores or SetDefaultScores. HighScoreNameInput sends a
 * score through the static AddToHighscores when more than one player instance is present in mode
 * singlePlayer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;



public class HighScoresManagerCoop : Singleton<HighScoresManagerCoop>
{
    /// <summary>
    /// Seeded from the coop PlayerData arrays when the class is first used.
    /// </summary>
    public static List<string> names = new List<string>(PlayerData.highscoresNameCoopValue);
    public static List<int> scores = new List<int>(PlayerData.highscoresCoopValue);


    public string nameToAdd;
    public int scoreToAdd;

    /// <summary>
    /// Inspector switches: each is acted on in the next Update and then cleared.
    /// </summary>
    public bool addScore;
    public bool updateScore;

    public TextMesh[] namesText = new TextMesh[10];
    public TextMesh[] scoresText = new TextMesh[10];

    public int maxScores = 10;
    
    void Update()
    {
        if (addScore)
        {
            AddToHighscores(nameToAdd, scoreToAdd);
            addScore = false;
        }

        if (updateScore)
        {
            ApplyHighScoresNames();
            ApplyHighScoresScores();
            updateScore = false;
        }
    }

    /// <summary>
    /// Loops over the TextMesh rows, so the lists must hold at least as many entries as there are
    /// rows.
    /// </summary>
    public void ApplyHighScoresNames()
    {
        //set the values of all highscores
        for (int i = 0; i < namesText.Length; i++)
        {
            namesText[i].text = names[i];
        }
    }

    public void ApplyHighScoresScores()
    {
        //set the values of all highscores
        for (int i = 0; i < scoresText.Length; i++)
        {
            scoresText[i].text = scores[i].ToString();
        }
    }

    private void UpdateHighScores()
    {
        ApplyHighScoresNames();
        ApplyHighScoresScores();
    }

    /// <summary>
    /// Loads when the save file exists and writes the defaults otherwise, the same test
    /// HighScoresManager uses.
    /// </summary>
    void ResetScores()
    {
        if ((File.Exists(Application.persistentDataPath + "/playerData.dat")))
        {
            LoadScores();
        }
        else
        {
            SetDefaultScores();
        }
    }

    public void LoadScores()
    {

        // Rebuilt from the coop PlayerData arrays; the score array is read using the name array's
        // length, so both must match.
        names.Clear();
        scores.Clear();
        for (int i = 0; i < PlayerData.highscoresNameCoopValue.Length; i++)
        {//grab the amount as you want
            names.Insert(i, PlayerData.highscoresNameCoopValue[i]);
            scores.Insert(i, PlayerData.highscoresCoopValue[i]);
        }
        UpdateHighScores();
    }

    //test only
    public void SetDefaultScores()
    {
        // One placeholder per score row, plus ten named entries inserted in front; with ten rows
        // that makes 20, trimmed back to the named ten.
        names.Clear();
        scores.Clear();
        //print test
        for (int i = 0; i < scoresText.Length; i++)
        {
            namesText[i].text = "--";
            scoresText[i].text = "0";
            names.Insert(i, "--");
            scores.Insert(i, 0);
        }
        

        namesText[0].text = "DATE";
        scoresText[0].text = "40000";
        names.Insert(0, "DATE");
        scores.Insert(0, 40000);

        namesText[1].text = "PEAR";
        scoresText[1].text = "25000";
        names.Insert(1, "PEAR");
        scores.Insert(1, 25000);

        namesText[2].text = "NU77";
        scoresText[2].text = "15000";
        names.Insert(2, "NU77");
        scores.Insert(2, 15000);

        namesText[3].text = "YUZU";
        scoresText[3].text = "10000";
        names.Insert(3, "YUZU");
        scores.Insert(3, 10000);

        namesText[4].text = "DATE";
        scoresText[4].text = "7000";
        names.Insert(4, "DATE");
        scores.Insert(4, 7000);

        namesText[5].text = "SAGE";
        scoresText[5].text = "5000";
        names.Insert(5, "SAGE");
        scores.Insert(5, 5000);

        namesText[6].text = "LIME";
        scoresText[6].text = "3000";
        names.Insert(6, "LIME");
        scores.Insert(6, 3000);

        namesText[7].text = "KIWI";
        scoresText[7].text = "2000";
        names.Insert(7, "KIWI");
        scores.Insert(7, 2000);

        namesText[8].text = "PLUMB";
        scoresText[8].text = "1000";
        names.Insert(8, "PLUMB");
        scores.Insert(8, 1000);

        namesText[9].text = "FIGG";
        scoresText[9].text = "500";
        names.Insert(9, "FIGG");
        scores.Insert(9, 500);
        // The named entries go in ahead of the placeholders; the table keeps ten.
        names.RemoveRange(10, names.Count - 10);
        scores.RemoveRange(10, scores.Count - 10);

        // The defaults replace the coop fields in PlayerData and are saved.
        PlayerData.highscoresNameCoopValue = names.ToArray();
        PlayerData.highscoresCoopValue = scores.ToArray();

        GameSave.Save();
    }

    /// <summary>
    /// Against the default coop list 40000, 25000, 15000, 10000, 7000, 5000, 3000, 2000, 1000, 500,
    /// a score of 12000 gets rank 3. The 500 is dropped and 12000 is inserted at index 3.
    /// </summary>
    public static void AddToHighscores(string name, int score)
    {
        //determine the rank of the score
        int rank = 0;

        //use this to get the rank of this score
        rank = GetRank(score);


        Debug.LogError("RANK " + rank);

        // A rank of 10 from GetRank means the score beats no stored score.
        if (rank > 9)
        {
            Debug.LogWarning("RANK IS LOWER THAN 10th! Not adding to highscores!");
            return;
        }
        //determine how many highscores there are
        if (names.Count >= 10)
        {
            // Dropping the lowest entry before inserting keeps the table at ten.
            names.RemoveAt(names.Count - 1);
            scores.RemoveAt(scores.Count - 1);
        }

        //add to the list
        names.Insert(rank, name);
        scores.Insert(rank, score);

        PlayerData.highscoresNameCoopValue = names.ToArray();
        PlayerData.highscoresCoopValue = scores.ToArray();
        GameSave.Save();
    }

    /// <summary>
    /// Reads only the coop lists. The first strictly lower score gives the rank; a score that is
    /// tied with or below every entry gets 10.
    /// </summary>
    public static int GetRank(int score)
    {
        //the rank of the highscore to be added. 0 is highest ranked, 10 means not ranked
        int rank = 10;

        //go through the list of scores
        for (int i = 0; i < scores.Count; i++)
        {
            //is this score higher ranked?
            if (score > scores[i])
            {
                //use the correct index
                rank = i;
                //try returning out of the for loop
                return rank;
            }
        }

        return rank;
    }

}
