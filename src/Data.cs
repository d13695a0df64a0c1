/*
 * Keeps the player's progress in one object that lasts across scenes. Awake makes the first
 * instance the shared Data.control and loads the save file. Save writes the fields to a binary
 * file and, when the player is signed in, reports the summed level score to Google Play Games.
 * PlayerData is the shape written to disk, and Level is one entry of the level list, which Save
 * pads to match the scene's level selectors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class Data : MonoBehaviour {
    /// <summary>
    /// The shared instance. Level.Locked reads it, so it must be set before any lock is read.
    /// </summary>
    public static Data control;
    /// <summary>
    /// When set, Load ignores an existing file and starts fresh, and its Save then overwrites that
    /// file.
    /// </summary>
    public bool reset;

    /// <summary>
    /// Cached count of LevelSelector objects; zero means the count has not been taken yet.
    /// </summary>
    private int level_count;

    public int lifes;
    public int coins;

    public bool sound = true;
    public bool effect = true;
    /// <summary>
    /// These switches are never written to the save file. infinity_coins makes Load report 999
    /// coins, and unlock_levels makes every level read as unlocked.
    /// </summary>
    public bool infinity_coins;
    public bool infinity_arrows;
    public bool unlock_levels;

    public LevelInfo[] level_info;
    public int archery_school_levels = 16;
    public int arrow_valley_levels = 16;
    public int forest_temple_levels = 13;

    public List<Level> levels;

    public bool red;
    public bool elf;
    public bool blue_hood;
    public bool knight;
    public bool ninja;
    
    public bool hourLife;
    public System.DateTime hourLife_Start;
    public bool infinityLife;
    
    public int equipped;
    public int phantomArrows;

    public System.DateTime timeMark;

    public Color[] portal_colors;

    public bool review;

    // Use this for initialization
    void Awake ()
    {
        // The first instance survives scene loads and loads the save; a later copy is destroyed,
        // so reloading a scene doesn't make a second one.
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);

            control = this;

            Load();
        }
        else if(control != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.Activate();

        // The sign-in result is only printed; Save checks the authenticated state itself.
        PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
        {
            print("Social success = " + success);
        });
    }

    /// <summary>
    /// Creates the file anew on each call, replacing the old one. The infinity and unlock switches
    /// and level_info are not included.
    /// </summary>
    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();

        FileStream file = File.Create(Application.persistentDataPath + "/ArcherQuest.dat"); //you can call it anything you want

        PlayerData data = new PlayerData();
        data.lifes = lifes;
        data.coins = coins;
        // Pads the level list before writing, so a first save gets one entry per level selector in
        // the scene.
        data.levels = VerifyLevel();
        data.sound = sound;
        data.elf = elf;
        data.blue_hood = blue_hood;
        data.knight = knight;
        data.ninja = ninja;
        data.hourLife = hourLife;
        data.hourLife_Start = hourLife_Start;
        data.infinityLife = infinityLife;
        data.equipped = equipped;
        data.red = red;
        data.phantomArrows = phantomArrows;
        data.timeMark = timeMark;
        data.effect = effect;
        data.review = this.review;

        bf.Serialize(file, data);
        file.Close();

        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // The leaderboard score is the sum of Score over all levels. An exception from the
            // report is swallowed, so it never reaches the caller of Save.
            int score = 0;

            foreach (Level level in levels)
            {
                score += level.Score;
            }

            try
            {
                // Send our score over
                PlayGamesPlatform.Instance.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("log to leaderboard succeeded");
                    }

                    else
                    {
                        Debug.Log("log to leaderboard failed");
                    }
                });
            }
            catch (System.Exception) { }
        }
    }

    public void Load()
    {
        // Fills the fields from the file when it exists; otherwise it sets defaults and saves at
        // once, so the file exists from then on.
        if (File.Exists(Application.persistentDataPath + "/ArcherQuest.dat") && !reset)
        {
            BinaryFormatter bf = new BinaryFormatter();

            FileStream file = File.Open(Application.persistentDataPath + "/ArcherQuest.dat", FileMode.Open);

            PlayerData data;
            try
            {
                data = (PlayerData)bf.Deserialize(file);
            }
            catch (System.Exception)
            {
                // A save that can't be read is dropped, and a new one is made as when there is none.
                file.Close();
                File.Delete(Application.persistentDataPath + "/ArcherQuest.dat");
                Load();
                return;
            }
            file.Close();

            lifes = data.lifes;
            coins = infinity_coins ? 999 : data.coins;
            levels = data.levels;
            sound = data.sound;
            elf = data.elf;
            blue_hood = data.blue_hood;
            knight =  data.knight;
            ninja = data.ninja;
            hourLife = data.hourLife;
            infinityLife = data.infinityLife;
            hourLife_Start = data.hourLife_Start;
            equipped = data.equipped;

            // red is set unlocked on every load, whatever the file held.
            red = true;

            // A negative phantom arrow count from the file is raised to 0.
            phantomArrows = System.Math.Max(0, data.phantomArrows);
            // A save holding DateTime.MinValue as its time mark gets the current time instead.
            timeMark = data.timeMark == System.DateTime.MinValue ? System.DateTime.Now : data.timeMark;
            effect = data.effect;
            review = data.review;
        }

        else
        {
            // Coins and levels keep their current values here; the level list itself is made by
            // VerifyLevel during the Save below.
            lifes = 5;
            sound = true;
            effect = true;

            hourLife_Start = System.DateTime.Now;

            Save();
        }
    }

    List<Level> VerifyLevel()
    {
        if (levels == null)
            levels = new List<Level>();

        // The count is only taken in a scene that has level selectors. While none are found it
        // stays 0 and is tried again on the next save.
        if (level_count == 0)
            level_count = GameObject.FindGameObjectsWithTag("LevelSelector").Length;

        if (level_count != levels.Count)
        {
            int level = levels.Count;

            // Only missing levels are added. For example, 3 saved levels and 16 selectors add 13
            // entries, Level_4 to Level_16. A list longer than the count is left as it is.
            for(int i = 0; i < level_count - level; i++)
            {
                CreateLevel();
            }
        }
        
        return levels;
    }

    void CreateLevel()
    {
        int id = levels.Count + 1;

        Level levelData = new Level();
        levelData.ID = "Level_" + id;
        levelData.Score = 0;
        // Only a level added to an empty list starts unlocked, and each new level starts expecting
        // one coin.
        levelData.Locked = levels.Count != 0;
        levelData.Coin_Count = 1;

        levels.Add(levelData);
    }
}

[Serializable]
public class PlayerData
{
    public int lifes;
    public int coins;
    public List<Level> levels;
    public bool sound;
    public bool effect;
    public bool elf;
    public bool red;
    public bool blue_hood;
    public bool knight;
    public bool ninja;
    public bool hourLife;
    public bool infinityLife;
    public System.DateTime hourLife_Start;
    public int equipped;
    public int phantomArrows;
    public System.DateTime timeMark;
    public bool review;
}

[Serializable]
public class Level
{
    public string ID { get; set; } 
    public int Score { get; set; }

    private bool _locked;
    /// <summary>
    /// unlock_levels makes the getter report unlocked without touching the stored flag, so
    /// switching it off brings back the saved locks.
    /// </summary>
    public bool Locked
    {
        get
        {
            if (Data.control.unlock_levels)
                return false;

            return _locked;
        }
        set
        {
            _locked = value;
        }
    }

    public int Coin_Count { get; set; }
}

/// <summary>
/// Per-level arrow counts and star settings held in Data.level_info; they are set on the component
/// and are not part of the save.
/// </summary>
[Serializable]
public class LevelInfo
{
    public int normal_arrows;
    public int fire_arrows;
    public int void_arrows;
    [Space]
    public int stars_3_used;
    public int stars_2_used;
}
