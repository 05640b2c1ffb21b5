/*
 * Serializable leaderboard data: Ranking maps a string key to a SongRanking holding PlayerScore
 * entries. RankingManager is a scene singleton that creates an empty Ranking when the PlayerPrefs
 * "Ranking" string is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//เก็บคะแนนลง
[Serializable]
public class Ranking
{
    public Dictionary<string, SongRanking> songRanking;
}

[Serializable]
public class SongRanking
{
    public PlayerScore[] playerScores;
    /// <summary>
    /// toList returns a new List built from the array, so changes to the list only reach
    /// playerScores after setFromList.
    /// </summary>
    public List<PlayerScore> toList()
    {
        return new List<PlayerScore>(playerScores);
    }

    public void setFromList(List<PlayerScore> list)
    {
        playerScores = list.ToArray();
    }
} 

[Serializable]
public class PlayerScore
{
    public string name;
    public int score;
}

public class RankingManager : MonoBehaviour
{
    public static RankingManager instance;
    public Ranking ranking;

    void Awake()
    {
        instance = this;

        string rankingString = PlayerPrefs.GetString("Ranking");
        if (rankingString == string.Empty)
        {
            this.ranking = new Ranking();
        }
    }

    void Start()
    {     
    }
}
