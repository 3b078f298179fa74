/*
 * Keeps one PlayerData that survives scene loads and mirrors prefs.gd, a JSON file in the
 * persistent data path, through the Data record. Awake registers the instance and then loads. A
 * missing or unparseable file resets coins to 0 and writes the file again. Coin changes are
 * clamped to the range 0 to maxCoins and sent to the in-game UI. Finishing a level unlocks every
 * id in its unlockOnFinish list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class PlayerData : MonoBehaviour
{
    public static PlayerData data;

    public int coins;
    public int maxCoins = 999;


    public List<LevelStatus> levelStatus;
    public Level currentLevel;

    public int walkTo;

    public bool congratz;
  
    

    void Singelton()
    {
        if (!data)
        {
            data = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (data != this)
        {
            Destroy(gameObject);
        }
    }

    void Awake()
    {
        Singelton();
        Load();
    }

    void DefaultValues()
    {
        coins = 0;
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/prefs.gd"))
        {
            // This local variable hides the static data field inside Load.
            Data data = null;
            try
            {
                // Malformed JSON raises ArgumentException, which is caught here so data stays null
                // and the default path below runs.
                data = JsonUtility.FromJson<Data>(File.ReadAllText(Application.persistentDataPath + "/prefs.gd"));
            }
            catch (System.ArgumentException)
            {
            }

            if (data == null)
            {
                DefaultValues();
                // DefaultValues resets only coins, so the file is written with whatever
                // levelStatus this component already holds.
                Save();
                return;
            }

            coins = data.coins;
            
            // A file without level entries keeps the list this component already holds.
            if(data.levelStatus != null)
            {
                levelStatus = data.levelStatus;
            }

            
        }
        else
        {
            DefaultValues();
            Save();
        }
    }

    public void Save()
    {
        Data data = new Data();
        data.levelStatus = levelStatus;
        data.coins = coins;

        File.WriteAllText(Application.persistentDataPath + "/prefs.gd", JsonUtility.ToJson(data));
    }


    public void AddCoins(int amount)
    {
        // For example, 995 coins plus 10 gives 1005, which is clamped to 999.
        coins += amount;
        if (coins > maxCoins)
        {
            coins = maxCoins;
        }
        InGameUI.ui.UpdateCoins(coins);
    }

    public void RemoveCoins(int amount)
    {
        coins -= amount;
        if (coins < 0)
        {
            coins = 0;
        }
        InGameUI.ui.UpdateCoins(coins);
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public LevelStatus GetLevelStatusById(int id)
    {
        for (int i = 0; i < levelStatus.Count; i++)
        {
            if(levelStatus[i].levelId == id)
            {
                // Returns the first entry with the id, or null when none matches.
                return levelStatus[i];
            }
        }
        return null;
    }


    void UnlockLevel(int id)
    {
        for(int i = 0; i < levelStatus.Count; i++)
        {
            // Every entry with the id is unlocked, and an id with no entry changes nothing.
            if(levelStatus[i].levelId == id)
            {
                levelStatus[i].unlocked = true;
            }
        }
    }

    public void UnlockNextLevels(int id)
    {
        if (GetLevelStatusById(id).unlockOnFinish.Count > 0)
        {
            List<int> levelIdsToUnlock = GetLevelStatusById(id).unlockOnFinish;

            for (int i = 0; i < levelIdsToUnlock.Count; i++)
            {
                UnlockLevel(levelIdsToUnlock[i]);
            }
        }
    }

}
