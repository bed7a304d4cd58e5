/*
 * Sends a player's kill count and score to a remote endpoint as a form post. Enabling the
 * component registers it in a static field, which GetInstance returns. UpdateScoreAndKills copies
 * the values into static fields on GetRankfromFW and starts the upload only when a saved "userid"
 * exists. The coroutine reads those fields back and posts them. It parses the JSON reply's
 * msg.type, but does nothing further for either result.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using LitJson;
using System.Collections;

public class UpdateData : MonoBehaviour{

    public static UpdateData updata;

    string Loadurl = "http://api.example:8057/main";

    void OnEnable()
    {
        // The instance enabled most recently replaces any earlier one.
        updata = this;
    }

    public static UpdateData GetInstance()
    {
        return updata;
    }

    // 提交游戏结果
    public void UpdateScoreAndKills(int kills, int score)
    {
        GetRankfromFW.killnums = kills;
        GetRankfromFW.highscscore = score;

        if ( PlayerPrefs.HasKey("userid"))
        {
            StartCoroutine(shangchuannamescore());
        }
    }

    public IEnumerator shangchuannamescore()
    {
        string Userid = PlayerPrefs.GetString("userid");

        WWWForm scscore = new WWWForm();
        scscore.AddField("uid", Userid);
        scscore.AddField("method", "updateUserData");
        scscore.AddField("addKillNum", GetRankfromFW.killnums);
        scscore.AddField("addScoreNum", GetRankfromFW.highscscore);

        WWW download = new WWW(Loadurl, scscore);
        yield return download;

        // On a network error the upload is only logged, with no retry and no parsing of the
        // response.
        if (download.error != null)
        {
            Debug.LogError("updateUserData failed: " + download.error);
        }
        else
        {
            //　没有utf8的编码会出现乱码
            string responseText = Encoding.GetEncoding("UTF-8").GetString(download.bytes);

            JsonData response = JsonMapper.ToObject(responseText);

            JsonData msg = response["msg"];


            string type = msg["type"].ToString();
        

            if (type == "success")
            {
                yield break;
            }
            else if (type == "fail")
            {

            }
        }
    }


}
