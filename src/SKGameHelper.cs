/*
 * Persistent singleton that turns a gift string into rewards. onGiftCallback splits the string
 * into entries and either adds coins or passes an id and count to GiveAward. GiveAward maps the id
 * to a store item tag and grants that many.
 */
using UnityEngine;
using System.Collections.Generic;

public class SKGameHelper : MonoBehaviour {

    /// <summary>
    /// Set to the latest instance in Awake; DontDestroyOnLoad keeps it alive across scene loads.
    /// </summary>
    public static SKGameHelper self;

    private static Dictionary<string, int> cv;
   
    private void Awake()
    {
        self = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Ids "1" to "23" map to tags, except "9", which leaves the tag empty, as any unknown id does.
    /// </summary>
    void GiveAward(string itemid,int num)
    {
        string tag = string.Empty;
        switch (itemid)
        {
            case "1":
                tag = "air_strike_1";
                break;
            case "2":
                tag = "robo_mayhem_1";
                break;
            case "3":
                tag = "hero_time_1";
                break;
            case "4":
                tag = "bonus_bullets_1";
                break;
            case "5":
                tag = "continues_1";
                break;
            case "6":
                tag = "auto_launcher";
                break;
            case "7":
                tag = "automatic_shotgun";
                break;
            case "8":
                tag = "auto_sniper";
                break;
            case "9":
                tag = string.Empty;
                break;
            case "10":
                tag = "chicken_launcher";
                break;
            case "11":
                tag = "light_machine_gun";
                break;
            case "12":
                tag = "p90";
                break;
            case "13":
                tag = "plasma_rifle";
                break;
            case "14":
                tag = "quadzooka";
                break;
            case "15":
                tag = "sniper";
                break;
            case "16":
                tag = "shotgun";
                break;
            case "17":
                tag = "silenced_pistol";
                break;
            case "18":
                tag = "uzi";
                break;
            case "19":
                tag = "lenny";
                break;
            case "20":
                tag = "camo_desert";
                break;
            case "21":
                tag = "tuxedo";
                break;
            case "22":
                tag = "turtle";
                break;
            case "23":
                tag = "rambro";
                break;
            default:
                break;
        }
        try
        {
            // Any exception from the lookup or grant is logged here, so onGiftCallback still moves
            // on to its next entry.
            Store.GetStoreItem(tag).PurchaseSuccessful(num);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }  
    }

    /// <summary>
    /// Entries are comma-separated. "S" followed by a number adds that many coins; anything else is
    /// read as id_count. Example: "S500,5_3" adds 500 coins, then grants 3 of continues_1.
    /// </summary>
    public void onGiftCallback(string item)
    {
        Debug.Log("SKGameHelper:onGiftCallback");
        Debug.Log("SKGameHelper: " + item);
        string id = string.Empty;
        int n = 0;
        // One try wraps the whole loop, so a malformed entry stops processing. In "5_3,x,S100" the
        // first entry is granted, then "x" has no count and throws, so the 100 coins are never
        // added. An empty entry also throws at Substring.
        try
        {
            string[] tmp = item.Split(new char[] { ',' });
            for (int i = 0; i < tmp.Length; i++)
            {
                if (tmp[i].Substring(0, 1) == "S")
                {
                    n = int.Parse(tmp[i].Substring(1, tmp[i].Length - 1));
                    Wallet.AddCoins(n, false);
                }
                else
                {
                    string[] t = tmp[i].Split(new char[] { '_' });
                    id = t[0];
                    n = int.Parse(t[1] + string.Empty);
                    GiveAward(id, n);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }
}
