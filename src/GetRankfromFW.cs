/*
 * Drives the online leaderboard screen: it registers a player name with a ranking server, uploads
 * kill and score totals, and fills a table of rank rows from one of six ranking lists. Every
 * request is a WWW form POST to the same endpoint with a method field. Replies are parsed with
 * LitJson and are expected to hold a msg object whose type field reports success or the reason for
 * failure. The player's uid and name are kept in PlayerPrefs, and whether the userid key exists
 * decides if the registration panel or the ranking panel is shown. The static getrank field
 * exposes the last enabled instance to other scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using LitJson;
using UnityEngine.UI;
public class GetRankfromFW : MonoBehaviour {
	/// <summary>
	/// Totals to upload, held statically so all instances share them; UpdateScoreAndKills sets them
	/// and shangchuannamescore sends them, also right after a successful registration.
	/// </summary>
	public static int killnums = 0;
	public static int highscscore = 0;
	public int grades;
	public string myname;
	public int ranks;
	public int num;
	/// <summary>
	/// Server-issued uid, reloaded from PlayerPrefs at the start of each request coroutine.
	/// </summary>
	public static string Userid;
	/// <summary>
	/// Rank table rows: list entries fill slots from 0 upward and slot 50 holds the player's own
	/// row, so the array needs at least 51 elements.
	/// </summary>
	public rankItems[] rankitem;
	public Text InputName;
	
	public string RegisterName = string.Empty;
	
	public Text warning;
	public GameObject registName;
	public GameObject Rank;
	public GameObject UserName;
	public GameObject Messageinfo;
	public Text scoretext;
	ArrayList PlayerKillList = new ArrayList();
	ArrayList PlayerScoreList = new ArrayList();
	ArrayList WeekKillList = new ArrayList();
	ArrayList WeekScoreList = new ArrayList();
	ArrayList LastWeekKillList = new ArrayList();
	ArrayList LastWeekScoreList = new ArrayList();
	/// <summary>
	/// Counts "nameused" replies for this instance; once it passes 3, a further clash sends the
	/// retry request instead of only warning.
	/// </summary>
	int RegisterNameNum = 0;
	string Loadurl = "http://ranking.example:8057/main";
	public Text rankwarning;
	string TimeMessage;
	
	/// <summary>
	/// Set in OnEnable, so GetInstance returns null until some instance has been enabled, and after
	/// that the most recently enabled one.
	/// </summary>
	public static GetRankfromFW getrank;
	
	public void showMessage(){
		Messageinfo.active = true;
	}
	public void disMessage(){
		Messageinfo.active = false;
	}
	/// <summary>
	/// With a stored uid the ranking panel is shown and the kill ranking loads after 0.5 s, but
	/// only if UserName is active both now and when Btn_Kill runs.
	/// </summary>
	void OnEnable(){
		
		if(PlayerPrefs.HasKey("userid")){
			registName.active = false;
			Rank.active = true;
			if(UserName.active ){
				Invoke("Btn_Kill",0.5F);
			}
		}else{
			registName.active = true;
			Rank.active = false;
		}
		getrank = this;
	}
	
	public void DecidetoUser(){
		RegisterName = InputName.text;
		// Trim followed by removing every space drops inner spaces too: " Bob  Lee " becomes
		// "BobLee" (6 characters, accepted), and the 14-character limit applies after this
		// cleanup.
		RegisterName = RegisterName.Trim().Replace(" ",string.Empty);
		if(RegisterName == string.Empty){
			warning.text = "请登记你的名字！";
		}
		
		
		else if(RegisterName.Length <= 14)
		{
			// The coroutine runs up to its first yield before this line, so clearing the warning
			// here does not erase messages that the server reply sets later.
			StartCoroutine(Registerusername());
			warning.text = string.Empty;
		}else{
			warning.text = "小子，你的名字太长了！";	
		}
	}
	
	/// <summary>
	/// Also the target of the delayed Invoke calls; unlike the other ranking buttons, it does
	/// nothing while the UserName object is inactive.
	/// </summary>
	public void Btn_Kill(){
		
		if(UserName.active){
			StartCoroutine(LoadPlayerKill());
			scoretext.text = "杀敌数";		
		}
	}
	public void Btn_ZongFen(){
		StartCoroutine(LoadPlayerScore());
		scoretext.text = "评价分";	
	}
	public void Btn_WeekKill(){
		StartCoroutine(LoadWeekKill());
		scoretext.text = "周杀敌数";	
	}
	public void Btn_WeekZongFen(){
		StartCoroutine(LoadWeekScore());
		scoretext.text = "周评价分";	
	}
	public void Btn_LastWeekKill(){
		StartCoroutine(LoadLastWeekKill());
		scoretext.text = "上周杀敌数";	
	}
	public void Btn_LastWeekZongFen(){
		StartCoroutine(LoadLastWeekScore());
		scoretext.text = "上周评价分";	
	}
	
	/// <summary>
	/// Replaces rather than adds to the stored totals; without a stored uid nothing is sent now,
	/// but the values wait in the static fields and go out after a successful registration.
	/// </summary>
	public void UpdateScoreAndKills(int kills, int score){
		killnums = kills;
		highscscore = score;
		
		if(PlayerPrefs.HasKey("userid")){
			StartCoroutine(shangchuannamescore());
		}
	}
	
	/// <summary>
	/// Posts createUserName with getName 0 and branches on the reply type. On success it stores the
	/// name and uid, switches panels, uploads the current totals and loads the kill ranking. On
	/// nameused it warns, and from the fourth clash it resends with getName 1. Badword and any
	/// other type show a warning.
	/// </summary>
	public IEnumerator Registerusername(){
		WWWForm scregister = new WWWForm();
		
		scregister.AddField("method","createUserName"); 
		scregister.AddField("name",RegisterName);
		scregister.AddField("getName","0");
		WWW downloadUserName = new WWW(Loadurl,scregister);
		yield return downloadUserName;
		if(downloadUserName.error!=null){
			
			warning.text = "网络异常,请检查联网情况";
		}else{
			string responseText = System.Text.Encoding.GetEncoding("UTF-8").GetString(downloadUserName.bytes);
			JsonData jd1 = JsonMapper.ToObject(responseText);
			JsonData jd = jd1["msg"];
			string type = jd["type"].ToString();
			if(type == "success")
			{
				string name = jd["name"].ToString();
				// The name stored is the one in the reply, not the typed text.
				myname = name;
				
				string uid = jd["uid"].ToString();
				Userid = uid;
				PlayerPrefs.SetString("myname",myname);
				PlayerPrefs.SetString("userid",Userid);
				warning.text = string.Empty;
				registName.active = false;
				Rank.active = true;
				StartCoroutine(shangchuannamescore());
				Invoke("Btn_Kill",0.5F);
			}else if(type == "nameused"){
				RegisterNameNum ++;
				// Example: clashes one to three show the name-taken warning; the fourth and any
				// later one go to the else branch.
				if(RegisterNameNum<=3){
					warning.text = "这个名字已经被登记了！";
				}else{
					WWWForm retryForm = new WWWForm();
					retryForm.AddField("method","createUserName"); 
					retryForm.AddField("name",RegisterName);
					retryForm.AddField("getName","1");
					WWW retryRequest = new WWW(Loadurl,retryForm);
					yield return retryRequest;
					if(retryRequest.error!=null){
						warning.text = "网络异常,请检查联网情况";
					}else{
						string retryResponseText = System.Text.Encoding.GetEncoding("UTF-8").GetString(retryRequest.bytes);
						JsonData retryJson = JsonMapper.ToObject(retryResponseText);
						JsonData retryMsg = retryJson["msg"];
						string retryType = retryMsg["type"].ToString();
						// A retry reply of any other type leaves the warning text unchanged.
						if(retryType == "success")
						{
							string name = retryMsg["name"].ToString();
							myname = name;
							
							string uid = retryMsg["uid"].ToString();
							Userid = uid;
							PlayerPrefs.SetString("myname",myname);
							PlayerPrefs.SetString("userid",Userid);
							warning.text = string.Empty;
							registName.active = false;
							Rank.active = true;
							StartCoroutine(shangchuannamescore());
							Invoke("Btn_Kill",0.5F);
						}
					}
					
				}
			}else if(type == "badword"){
				warning.text = "你的名字有敏感字，这样我们是不会放你进去的！";
			}else{
				warning.text = "网络异常,请检查联网情况";
			}
			
			
		}
	}
	
	/// <summary>
	/// Sends the current static totals as addKillNum and addScoreNum; only a transport error writes
	/// rankwarning, and a reply of any other type is ignored.
	/// </summary>
	public IEnumerator shangchuannamescore(){
		Userid = PlayerPrefs.GetString("userid");
		WWWForm scscore = new WWWForm();
		
		scscore.AddField("uid",Userid);
		scscore.AddField("method","updateUserData");
		scscore.AddField("addKillNum",killnums);
		scscore.AddField("addScoreNum",highscscore);
		WWW download = new WWW(Loadurl,scscore);
		yield return download;
		if(download.error!=null){
			rankwarning.text = "网络异常,请检查联网情况";
		}else{
			string responseText = System.Text.Encoding.GetEncoding("UTF-8").GetString(download.bytes);
			JsonData jd1 = JsonMapper.ToObject(responseText);
			JsonData jd = jd1["msg"];
			string type = jd["type"].ToString();
			
			if(type == "success")
			{
				yield break;
			}
		}
	}
	
	/// <summary>
	/// The six Load methods differ only in the listtype they request. Each overwrites slots 0 to
	/// list count minus one and slot 50, and the slots in between keep their earlier text.
	/// </summary>
	public IEnumerator LoadPlayerKill(){
		Userid = PlayerPrefs.GetString("userid");
		WWWForm playerkill = new WWWForm();
		playerkill.AddField("uid",Userid);
		playerkill.AddField("method","getRanking");
		playerkill.AddField("listtype","playerkill");
		WWW getdate = new WWW(Loadurl,playerkill);
		yield return getdate;
		if(getdate.error!=null){
			rankwarning.text = "网络异常,获取数据失败";
		}else{
			string Message = System.Text.Encoding.GetEncoding("UTF-8").GetString(getdate.bytes);
			JsonData jd1 = JsonMapper.ToObject(Message);
			JsonData jd = jd1["msg"];
			string type = jd["type"].ToString();
			if(type == "success")
			{
				rankwarning.text = string.Empty;
				JsonData jditems = jd["list"];
				JsonData selfdata = jd["selfdata"];
				// If the list holds more entries than rankitem, the indexing throws and the rest
				// of this branch is skipped.
				for(int i=0;i<jditems.Count;i++){
					
					rankitem[i].T_rank.text = jditems[i]["idx"].ToString();
					rankitem[i].T_score.text = jditems[i]["num"].ToString();
					rankitem[i].T_name.text = jditems[i]["name"].ToString();
				}
				// The own-row label falls back to a default text when no name is stored.
				rankitem[50].T_name.text = PlayerPrefs.GetString("myname","自己");
				rankitem[50].T_score.text = selfdata["num"].ToString();
				rankitem[50].T_rank.text = selfdata["idx"].ToString();
			}else{
				rankwarning.text = "网络异常,获取数据失败";
			}
		}
	}
	
	public IEnumerator LoadPlayerScore(){
		Userid = PlayerPrefs.GetString("userid");
		WWWForm playerscore = new WWWForm();
		playerscore.AddField("uid",Userid);
		playerscore.AddField("method","getRanking");
		playerscore.AddField("listtype","playerscore");
		WWW getdate = new WWW(Loadurl,playerscore);
		yield return getdate;
		if(getdate.error!=null){
			rankwarning.text = "网络异常,获取数据失败";
		}else{
			string Message = System.Text.Encoding.GetEncoding("UTF-8").GetString(getdate.bytes);
			JsonData jd1 = JsonMapper.ToObject(Message);
			JsonData jd = jd1["msg"];
			string type = jd["type"].ToString();
			if(type == "success")
			{
				rankwarning.text = string.Empty;
				JsonData jditems = jd["list"];
				JsonData selfdata = jd["selfdata"];
				for(int i=0;i<jditems.Count;i++){
					
					rankitem[i].T_rank.text = jditems[i]["idx"].ToString();
					rankitem[i].T_score.text = jditems[i]["num"].ToString();
					rankitem[i].T_name.text = jditems[i]["name"].ToString();
				}
				rankitem[50].T_name.text = PlayerPrefs.GetString("myname","自己");
				rankitem[50].T_score.text = selfdata["num"].ToString();
				rankitem[50].T_rank.text = selfdata["idx"].ToString();
			}else{
				rankwarning.text = "网络异常,获取数据失败";
			}
		}
	}
	public IEnumerator LoadWeekKill(){
		Userid = PlayerPrefs.GetString("userid");
		WWWForm weekkill = new WWWForm();
		weekkill.AddField("uid",Userid);
		weekkill.AddField("method","getRanking");
		weekkill.AddField("listtype","weekkill");
		WWW getdate = new WWW(Loadurl,weekkill);
		yield return getdate;
		if(getdate.error!=null){
			rankwarning.text = "网络异常,获取数据失败";
		}else{
			string Message = System.Text.Encoding.GetEncoding("UTF-8").GetString(getdate.bytes);
			JsonData jd1 = JsonMapper.ToObject(Message);
			JsonData jd = jd1["msg"];
			string type = jd["type"].ToString();
			if(type == "success")
			{
				rankwarning.text = string.Empty;
				JsonData jditems = jd["list"];
				JsonData selfdata = jd["selfdata"];
				for(int i=0;i<jditems.Count;i++){
					
					rankitem[i].T_rank.text = jditems[i]["idx"].ToString();
					rankitem[i].T_score.text = jditems[i]["num"].ToString();
					rankitem[i].T_name.text = jditems[i]["name"].ToString();
				}
				rankitem[50].T_name.text = PlayerPrefs.GetString("myname","自己");
				rankitem[50].T_score.text = selfdata["num"].ToString();
				rankitem[50].T_rank.text = selfdata["idx"].ToString();
			}else{
				rankwarning.text = "网络异常,获取数据失败";
			}
		}
	}
	public IEnumerator LoadWeekScore(){
		Userid = PlayerPrefs.GetString("userid");
		WWWForm weekscore = new WWWForm();
		weekscore.AddField("uid",Userid);
		weekscore.AddField("method","getRanking");
		weekscore.AddField("listtype","weekscore");
		WWW getdate = new WWW(Loadurl,weekscore);
		yield return getdate;
		if(getdate.error!=null){
			rankwarning.text = "网络异常,获取数据失败";
		}else{
			string Message = System.Text.Encoding.GetEncoding("UTF-8").GetString(getdate.bytes);
			JsonData jd1 = JsonMapper.ToObject(Message);
			JsonData jd = jd1["msg"];
			string type = jd["type"].ToString();
			// Unlike the kill and total-score loaders, selfdata is read before the type check,
			// though it is used only in the success branch.
			JsonData selfdata = jd["selfdata"];
			if(type == "success")
			{
				rankwarning.text = string.Empty;
				JsonData jditems = jd["list"];
				for(int i=0;i<jditems.Count;i++){
					
					rankitem[i].T_rank.text = jditems[i]["idx"].ToString();
					rankitem[i].T_score.text = jditems[i]["num"].ToString();
					rankitem[i].T_name.text = jditems[i]["name"].ToString();
				}
				rankitem[50].T_name.text = PlayerPrefs.GetString("myname","自己");
				rankitem[50].T_score.text = selfdata["num"].ToString();
				rankitem[50].T_rank.text = selfdata["idx"].ToString();
			}else{
				rankwarning.text = "网络异常,获取数据失败";
			}
		}
	}
	public IEnumerator LoadLastWeekKill(){
		Userid = PlayerPrefs.GetString("userid");
		WWWForm lastweekkill = new WWWForm();
		lastweekkill.AddField("uid",Userid);
		lastweekkill.AddField("method","getRanking");
		lastweekkill.AddField("listtype","lastweekkill");
		WWW getdate = new WWW(Loadurl,lastweekkill);
		yield return getdate;
		if(getdate.error!=null){
			rankwarning.text = "网络异常,获取数据失败";
		}else{
			string Message = System.Text.Encoding.GetEncoding("UTF-8").GetString(getdate.bytes);
			JsonData jd1 = JsonMapper.ToObject(Message);
			JsonData jd = jd1["msg"];
			string type = jd["type"].ToString();
			JsonData selfdata = jd["selfdata"];
			if(type == "success")
			{
				rankwarning.text = string.Empty;
				JsonData jditems = jd["list"];
				for(int i=0;i<jditems.Count;i++){
					
					rankitem[i].T_rank.text = jditems[i]["idx"].ToString();
					rankitem[i].T_score.text = jditems[i]["num"].ToString();
					rankitem[i].T_name.text = jditems[i]["name"].ToString();
				}
				rankitem[50].T_name.text = PlayerPrefs.GetString("myname","自己");
				rankitem[50].T_score.text = selfdata["num"].ToString();
				rankitem[50].T_rank.text = selfdata["idx"].ToString();
			}else{
				rankwarning.text = "网络异常,获取数据失败";
			}
		}
	}
	public IEnumerator LoadLastWeekScore(){
		Userid = PlayerPrefs.GetString("userid");
		WWWForm lastweekscore = new WWWForm();
		lastweekscore.AddField("uid",Userid);
		lastweekscore.AddField("method","getRanking");
		lastweekscore.AddField("listtype","lastweekscore");
		WWW getdate = new WWW(Loadurl,lastweekscore);
		yield return getdate;
		if(getdate.error!=null){
			rankwarning.text = "网络异常,获取数据失败";
		}else{
			string Message = System.Text.Encoding.GetEncoding("UTF-8").GetString(getdate.bytes);
			JsonData jd1 = JsonMapper.ToObject(Message);
			JsonData jd = jd1["msg"];
			string type = jd["type"].ToString();
			JsonData selfdata = jd["selfdata"];
			if(type == "success")
			{
				rankwarning.text = string.Empty;
				JsonData jditems = jd["list"];
				for(int i=0;i<jditems.Count;i++){
					
					rankitem[i].T_rank.text = jditems[i]["idx"].ToString();
					rankitem[i].T_score.text = jditems[i]["num"].ToString();
					rankitem[i].T_name.text = jditems[i]["name"].ToString();
				}
				rankitem[50].T_name.text = PlayerPrefs.GetString("myname","自己");
				rankitem[50].T_score.text = selfdata["num"].ToString();
				rankitem[50].T_rank.text = selfdata["idx"].ToString();
			}else{
				rankwarning.text = "网络异常,获取数据失败";
			}
		}
	}
	/// <summary>
	/// Fetches the server time, and a failed request is dropped without a message. The svrtime
	/// field is read from the top level of the reply, not from msg, and is passed as a string to
	/// GetTimeObj's SvrTime handler, with no error if none exists.
	/// </summary>
	private IEnumerator GetSvrTime(GameObject GetTimeObj)
	{
		WWWForm time = new WWWForm();
		time.AddField("method","getSvrTime");
		
		WWW Timedata = new WWW(Loadurl,time);
		yield return Timedata;
		if(Timedata.error!=null){
		}else{
			
			string Message = System.Text.Encoding.GetEncoding("UTF-8").GetString(Timedata.bytes);
			
			JsonData timedate = JsonMapper.ToObject(Message);
			TimeMessage = timedate["svrtime"].ToString();
			GetTimeObj.SendMessage("SvrTime",TimeMessage,SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// Starts GetSvrTime by name, so the coroutine can also be stopped by that name.
	/// </summary>
	public void SvrTime(GameObject GetTimeObj)
	{
		StartCoroutine("GetSvrTime", GetTimeObj);
	}
	public static GetRankfromFW GetInstance()
	{
		return getrank;
	}
	
	
	/// <summary>
	/// Pushes LevelSelect onto UIMenuManager's menu stack with a forward transition.
	/// </summary>
	public void BackBtn(){
		UIMenuManager.GetInstance().TransitionToMenu("LevelSelect",UIMenuManager.TransitionType.Forward,UIMenuManager.StackOptions.Push,UIMenuManager.TransitionOptions.TransitionBoth);
	}
	
	public class PlayerInfo{
		public string username;
		public int score;
		public int rank;
	}
}
