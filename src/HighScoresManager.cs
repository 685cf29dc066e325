/*
 * Keeps the solo top-ten table as static name and score lists ordered from highest score down. It
 * mirrors them into TextMesh rows and stores them through PlayerData and GameSave. On Start and
 * OnEnable it either reloads all three tables from PlayerData when the save file exists or writes
 * the default tables, driving the coop and multi managers through their singletons.
 * AddToHighscores and GetRank are static and change only the lists and the save; the rows show a
 * change after the next Apply call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;



public class HighScoresManager : Singleton<HighScoresManager>
{
    /// <summary>
    /// Seeded from PlayerData when the class is first used. The two lists stay index-aligned, so
    /// entry i of one belongs with entry i of the other.
    /// </summary>
    public static List<string> names = new List<string>(PlayerData.highscoresNameValue);
    public static List<int> scores = new List<int>(PlayerData.highscoresValue);


    public string nameToAdd;
    public int scoreToAdd;

    /// <summary>
    /// Inspector switches: each is acted on in the next Update and then cleared.
    /// </summary>
    public bool addScore;
    public bool updateScore;

    public TextMesh[] namesText = new TextMesh[10];
    public TextMesh[] scoresText= new TextMesh[10];

    public int maxScores = 10;

    void Start()
    {
        //set default values
        ResetScores();
        
    }

    void OnEnable()
    {
        ResetScores();
    }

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

    void ResetScores()
    {

        // Whether the save file exists decides the branch for all three tables together.
        if ((File.Exists(Application.persistentDataPath + "/playerData.dat")))
        {
            LoadScores();
            Singleton<HighScoresManagerCoop>.Instance.LoadScores();
            Singleton<HighScoresManagerMulti>.Instance.LoadScores();
        }
        else
        {
            SetDefaultScores();
            Singleton<HighScoresManagerCoop>.Instance.SetDefaultScores();
            Singleton<HighScoresManagerMulti>.Instance.SetDefaultScores();
        }

    }

    void LoadScores()
    {

        // Rebuilt from PlayerData, not appended to. The score array is read using the name array's
        // length, so the two must be the same length.
        names.Clear();
        scores.Clear();
        for (int i = 0; i < PlayerData.highscoresNameValue.Length; i++)
        {//grab the amount as you want
            names.Insert(i, PlayerData.highscoresNameValue[i]);
            scores.Insert(i, PlayerData.highscoresValue[i]);
        }
        UpdateHighScores();
    }

    //test only
    void SetDefaultScores()
    {
        // Adds one placeholder per score row, then inserts ten named entries at the front. With
        // ten rows the lists reach 20 entries, and RemoveRange(10, 10) drops the placeholders.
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

        namesText[0].text = "KIWI";
        scoresText[0].text = "20000";
        names.Insert(0, "KIWI");
        scores.Insert(0, 20000);

        namesText[1].text = "PLUMB";
        scoresText[1].text = "14000";
        names.Insert(1, "PLUMB");
        scores.Insert(1, 14000);

        namesText[2].text = "FIGG";
        scoresText[2].text = "10000";
        names.Insert(2, "FIGG");
        scores.Insert(2, 10000);

        namesText[3].text = "LIME";
        scoresText[3].text = "8100";
        names.Insert(3, "LIME");
        scores.Insert(3, 8100);

        namesText[4].text = "DATE";
        scoresText[4].text = "7000";
        names.Insert(4, "DATE");
        scores.Insert(4, 7000);

        namesText[5].text = "PEAR";
        scoresText[5].text = "5000";
        names.Insert(5, "PEAR");
        scores.Insert(5, 5000);

        namesText[6].text = "YUZU";
        scoresText[6].text = "4500";
        names.Insert(6, "YUZU");
        scores.Insert(6, 4500);

        namesText[7].text = "NU77";
        scoresText[7].text = "4000";
        names.Insert(7, "NU77");
        scores.Insert(7, 4000);

        namesText[8].text = "OKRA";
        scoresText[8].text = "2000";
        names.Insert(8, "OKRA");
        scores.Insert(8, 2000);

        namesText[9].text = "SAGE";
        scoresText[9].text = "1000";
        names.Insert(9, "SAGE");
        scores.Insert(9, 1000);
        // The named entries go in ahead of the placeholders; the table keeps ten.
        names.RemoveRange(10, names.Count - 10);
        scores.RemoveRange(10, scores.Count - 10);


        // The defaults replace the stored solo table in PlayerData and are saved.
        PlayerData.highscoresNameValue = names.ToArray();
        PlayerData.highscoresValue = scores.ToArray();
        GameSave.Save();

    }

    /// <summary>
    /// Example with the default list 20000, 14000, 10000, 8100, 7000, 5000, 4500, 4000, 2000, 1000:
    /// a score of 9000 gets rank 3. The last entry (1000) is dropped and 9000 goes in at index 3,
    /// keeping ten entries in descending order.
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

        PlayerData.highscoresNameValue = names.ToArray();
        PlayerData.highscoresValue = scores.ToArray();
        GameSave.Save();
    }

    

    /// <summary>
    /// Returns the index of the first stored score that is strictly lower, or 10 if none is,
    /// whatever the list length. A tie ranks below the existing score: 1000 against a table ending
    /// in 1000 gives 10 and is not added.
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
