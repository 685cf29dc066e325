/*
 * Keeps the multi top-ten table as static, index-aligned name and score lists in descending score
 * order, stored through the multi fields of PlayerData and GameSave. It has no Start or OnEnable;
 * HighScoresManager calls its public LoadScores or SetDefaultScores. HighScoreNameInput sends a
 * score through the static AddToHighscores in any mode other than singlePlayer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;



public class HighScoresManagerMulti : Singleton<HighScoresManagerMulti>
{
    /// <summary>
    /// Seeded from the multi PlayerData arrays when the class is first used.
    /// </summary>
    public static List<string> names = new List<string>(PlayerData.highscoresNameMultiValue);
    public static List<int> scores = new List<int>(PlayerData.highscoresMultiValue);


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

        // Rebuilt from the multi PlayerData arrays; the score array is read using the name array's
        // length, so both must match.
        names.Clear();
        scores.Clear();
        for (int i = 0; i < PlayerData.highscoresNameMultiValue.Length; i++)
        {//grab the amount as you want
            names.Insert(i, PlayerData.highscoresNameMultiValue[i]);
            scores.Insert(i, PlayerData.highscoresMultiValue[i]);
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


        namesText[0].text = "LIME";
        scoresText[0].text = "30000";
        names.Insert(0, "LIME");
        scores.Insert(0, 30000);

        namesText[1].text = "DATE";
        scoresText[1].text = "20000";
        names.Insert(1, "DATE");
        scores.Insert(1, 20000);

        namesText[2].text = "YUZU";
        scoresText[2].text = "18000";
        names.Insert(2, "YUZU");
        scores.Insert(2, 18000);

        namesText[3].text = "KIWI";
        scoresText[3].text = "14000";
        names.Insert(3, "KIWI");
        scores.Insert(3, 14000);

        namesText[4].text = "FIGG";
        scoresText[4].text = "10000";
        names.Insert(4, "FIGG");
        scores.Insert(4, 10000);

        namesText[5].text = "PEAR";
        scoresText[5].text = "7500";
        names.Insert(5, "PEAR");
        scores.Insert(5, 7500);

        namesText[6].text = "PLUMB";
        scoresText[6].text = "5000";
        names.Insert(6, "PLUMB");
        scores.Insert(6, 5000);

        namesText[7].text = "OKRA";
        scoresText[7].text = "3000";
        names.Insert(7, "OKRA");
        scores.Insert(7, 3000);

        namesText[8].text = "MINT";
        scoresText[8].text = "1200";
        names.Insert(8, "MINT");
        scores.Insert(8, 1200);

        namesText[9].text = "NU77";
        scoresText[9].text = "600";
        names.Insert(9, "NU77");
        scores.Insert(9, 600);
        // The named entries go in ahead of the placeholders; the table keeps ten.
        names.RemoveRange(10, names.Count - 10);
        scores.RemoveRange(10, scores.Count - 10);


        // The defaults replace the multi fields in PlayerData and are saved.
        PlayerData.highscoresNameMultiValue = names.ToArray();
        PlayerData.highscoresMultiValue = scores.ToArray();
        GameSave.Save();
    }

    /// <summary>
    /// Against the default multi list 30000, 20000, 18000, 14000, 10000, 7500, 5000, 3000, 1200,
    /// 600, a score of 15000 gets rank 3, since 15000 &gt; 14000 first at index 3. The 600 is
    /// dropped and 15000 is inserted there.
    /// </summary>
    public static void AddToHighscores(string name, int score)
    {
        //determine the rank of the score
        int rank = 0;

        //use this to get the rank of this score
        rank = GetRank(score);



        Debug.LogError("RANK " + rank);

        // A rank of 10 from GetRank means the score beats no stored score; 600 against the default
        // list ties with the last entry and gets 10.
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

        PlayerData.highscoresNameMultiValue = names.ToArray();
        PlayerData.highscoresMultiValue = scores.ToArray();
        GameSave.Save();
    }

    /// <summary>
    /// Reads only the multi lists. The first strictly lower score gives the rank; a score that is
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
