/*
 * Provides a lazily created singleton that wraps PlayerPrefs. Each property getter reads its key
 * directly, and each setter writes the key back, so values survive restarts and every caller sees
 * the same saved data. The private fields are written by the setters but never read by the
 * getters. A missing key yields PlayerPrefs' default of 0 or an empty string, except where a
 * default is passed in. A compound assignment such as Coins += n reads the stored key and then
 * writes the sum back.
 */
using UnityEngine;
public class GameData
{
    private static GameData instance;
    private int _score;
    private int _coins;
    private int _fireSpeed;             //   The number of bullets
    private float _firePower;           //  The bullet damage
    private float _coinsIncome;         //   Integral revenue
    private float _offlineIncome;       //   Off-line revenue
    private int _gameLevel;
    private string _theHighestLevel;
    private int upgradeLevel_FireSpeed;
    private int upgradeLevel_FirePower;
    private int upgradeLevel_CoinsIncome;
    private int upgradeLevel_OfflineIncome;
    private int buyCar;
    private int bestScore;
    private string remainCar;
    private float difficultyBase;
    private float moneyBase;
    /// <summary>
    /// Four fixed points with x of 0 and y rising from 5.5 to 7.4. This class does not read them.
    /// </summary>
    public Vector2 HightLevel1 = new Vector2(0, 5.5f);
    public Vector2 HightLevel2 = new Vector2(0, 6.2f);
    public Vector2 HightLevel3 = new Vector2(0, 6.9f);
    public Vector2 HightLevel4 = new Vector2(0, 7.4f);
    /// <summary>
    /// Plain class rather than a component, built on first access to Instance.
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }
    public int Score
    {
        get
        {
            // Returns the saved value, not _score, so an unset key reads as 0.
            return PlayerPrefs.GetInt("Score");
        }
        set
        {
            _score = value;
            PlayerPrefs.SetInt("Score", _score);
        }
    }
    /// <summary>
    /// coins
    /// </summary>
    public int Coins
    {
        get
        {
            return PlayerPrefs.GetInt("Coins");
        }
        set
        {
            _coins = value;
            PlayerPrefs.SetInt("Coins", _coins);
        }
    }
    /// <summary>
    /// The number of bullets
    /// </summary>
    public int FireSpeed
    {
        get
        {
            return PlayerPrefs.GetInt("FireSpeed");


        }
        set
        {
            _fireSpeed = value;
           
            PlayerPrefs.SetInt("FireSpeed", _fireSpeed);
        }
    }
    /// <summary>
    /// The bullet hurt
    /// </summary>
    public float FirePower
    {
        get
        {
            return PlayerPrefs.GetFloat("FirePower");

        }
        set
        {
            _firePower = value;

            PlayerPrefs.SetFloat("FirePower", _firePower);
        }
    }
    /// <summary>
    /// Coins income
    /// </summary>
    public float CoinsIncome
    {
        get
        {
            return PlayerPrefs.GetFloat("CoinsIncome");
        }
        set
        {
            _coinsIncome = value;
            PlayerPrefs.SetFloat("CoinsIncome", _coinsIncome);
        }
    }

    /// <summary>
    ///  Off-line revenue
    /// </summary>
    public float OfflineIncome
    {
        get
        {
            // Defaults to 1 when the player has never saved an offline income.
            return PlayerPrefs.GetFloat("OfflineIncome", 1);
        }
        set
        {
            _offlineIncome = value;
            PlayerPrefs.SetFloat("OfflineIncome", _offlineIncome);
        }
    }
    /// <summary>
    /// Level
    /// </summary>
    public int GameLevel
    {
        get
        {
            // Saved under the key "Level", which differs from the property name. Renaming the key
            // would lose existing progress.
            return PlayerPrefs.GetInt("Level", 1);
        }
        set
        {
            _gameLevel = value;
            PlayerPrefs.SetInt("Level", _gameLevel);
        }
    }
    public string TheHighestLevel
    {
        get
        {
            // A string key; it reads as empty until something is assigned.
            return PlayerPrefs.GetString("HighestLevel");
        }
        set
        {
            _theHighestLevel = value;
            PlayerPrefs.SetString("HighestLevel", _theHighestLevel);
        }
    }
    public int UpgradeLevel_FireSpeed
    {
        get
        {
            // Defaults to 1, and so does UpgradeLevel_FirePower. The two income upgrade levels
            // default to 0.
            return PlayerPrefs.GetInt("UpgradeLevel_FireSpeed", 1);
        }
        set
        {
            upgradeLevel_FireSpeed = value;
            PlayerPrefs.SetInt("UpgradeLevel_FireSpeed", upgradeLevel_FireSpeed);
        }
    }
    public int UpgradeLevel_FirePower
    {
        get
        {
            return PlayerPrefs.GetInt("UpgradeLevel_FirePower", 1);
        }
        set
        {
            upgradeLevel_FirePower = value;
            PlayerPrefs.SetInt("UpgradeLevel_FirePower", upgradeLevel_FirePower);
        }
    }
    public int UpgradeLevel_CoinsIncome
    {
        get
        {
            // This key starts with a lower-case "u", unlike the fire upgrade keys. PlayerPrefs
            // keys are case-sensitive, so the exact spelling must be kept.
            return PlayerPrefs.GetInt("upgradeLevel_CoinsIncome");
        }
        set
        {
            upgradeLevel_CoinsIncome = value;
            PlayerPrefs.SetInt("upgradeLevel_CoinsIncome", upgradeLevel_CoinsIncome);
        }
    }
    public int UpgradeLevel_OfflineIncome
    {
        get
        {
            return PlayerPrefs.GetInt("upgradeLevel_OfflineIncome");
        }
        set
        {
            upgradeLevel_OfflineIncome = value;
            PlayerPrefs.SetInt("upgradeLevel_OfflineIncome", upgradeLevel_OfflineIncome);
        }
    }
    public int BuyCar
    {
        get
        {
            // Stored under "buyCar" and defaults to 0.
            return PlayerPrefs.GetInt("buyCar");
        }
        set
        {
            buyCar = value;
            PlayerPrefs.SetInt("buyCar", buyCar);
        }
    }
    public int BestScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestScore");
        }
        set
        {
            bestScore = value;
            PlayerPrefs.SetInt("BestScore", bestScore);
        }
    }
    public string RemainCar
    {
        get
        {
            return PlayerPrefs.GetString("remainCar");
        }
        set
        {
            remainCar = value;
            PlayerPrefs.SetString("remainCar", remainCar);
        }
    }
    public float DifficultyBase
    {
        get
        {
            // Starts at 50 when no difficulty has been saved.
            return PlayerPrefs.GetFloat("difficultyBase", 50);
        }
        set
        {
            difficultyBase = value;

            PlayerPrefs.SetFloat("difficultyBase", difficultyBase);
        }
    }
    public float MoneyBase
    {
        get
        {
            // Saved under "Money" rather than a key matching the property name.
            return PlayerPrefs.GetFloat("Money");
        }
        set
        {
            moneyBase = value;

            PlayerPrefs.SetFloat("Money", moneyBase);
        }
    }
}
