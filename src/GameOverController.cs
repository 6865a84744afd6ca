/*
 * Runs the game-over screen: it totals the round's score, stores a new local hiscore, submits the
 * score to the score server and to Facebook, loads the leaderboard list, and handles the Share,
 * Menu and Try Again buttons. Open starts the leaderboard fetch and a scale-in tween, and
 * GameOverScreenComplete then sets isOpen, starts the ScoreTick count-up and refreshes the rank
 * board. Sharing runs ShareClick, then ShowNickNameDialog, then DialogOK or DialogCancel, then
 * FacebookInitComplete (logging in if needed), then ShareNow, and FBFeedComplete finally opens the
 * leaderboard GUI.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

using Facebook.Unity;
using SimpleJSON;


using System.Collections.Generic;
public class GameOverController : MonoBehaviour {
	public int totalScore;
	public Camera gameOverCamera;
	public bool FBInited;
	public bool newHiscore;
	public bool isOpen;
	public InstantReplay instantReplay;
	public InputDialog inputDialog;
	public GameObject bestLabel, totalLabel, rankBoard;
	public LeaderboardGUI leaderboardGUI;
	TextMesh totalTM, bestTM;
	List<ScoreEntry> scoreList;
	
	

	/// <summary>
	/// Waits for the request, then hands the parsed entries to the rank board. It refreshes the
	/// board only once the open tween has finished, because GameOverScreenComplete refreshes it
	/// itself at that point. On a request error scoreList keeps its old contents.
	/// </summary>
	public IEnumerator Fetch  (WWW www) {
		
		yield return www;
 
		if (www.error == null) {
			scoreList = ScoreEntry.jsonToEntries(www.text);

			rankBoard.GetComponent<LeaderboardRankingAlert>().scoreList = scoreList;
			if (isOpen) {
				rankBoard.GetComponent<LeaderboardRankingAlert>().Refresh();
			}
		}else {
			Debug.LogError("WWW Error: "+ www.error);
		}    
		yield return null;
	}
	
	
	void Start () {
		scoreList = new List<ScoreEntry>();
	}
	
	public void Open() {
		// Stays false until the scale-in tween completes, so a fetch that finishes early stores
		// its list without refreshing the board.
		isOpen = false;
		if (!Manager.Instance.NoInternet()) {
			DateTime midnight = DateTime.UtcNow.Date;
			// Seconds elapsed since UTC midnight; at 01:00 UTC this is 3600, and it is sent as the
			// from_ts query value.
			int ts = (int)DateTime.UtcNow.Subtract(midnight).TotalSeconds;
			string score_url = Main.main.scoreServer+"?from_ts="+ts;
			WWW www = new WWW(score_url);
			StartCoroutine(Fetch(www));
		}
		totalTM = totalLabel.GetComponent<TextMesh>();
		bestTM = bestLabel.GetComponent<TextMesh>();	
		// Uses the stored nickname, or a freshly generated one if none is stored.
		inputDialog.defaultValue = BestNickName();
		// Shows the stored hiscore before the check below may overwrite it; ScoreTick raises this
		// label while counting.
		bestTM.text = PlayerPrefs.GetInt("score",0)+"";
		gameObject.SetActive(true);
		instantReplay.RefreshEnabled();
		instantReplay.RefreshSpotlight();
		TweenParms myAnimation = new TweenParms().Prop("localScale", new Vector3(1,1,1))
								   .Ease(EaseType.EaseInOutSine).Delay(1).OnComplete(GameOverScreenComplete);
		HOTween.To (this.gameObject.transform, 0.5f, myAnimation);	
		// For example, 12 coins and 5 kills give a total of 17.
		totalScore = Manager.Instance.coins+Manager.Instance.kills;
		
		// Strictly greater, so equalling the old hiscore does not count as a new one.
		newHiscore = totalScore > PlayerPrefs.GetInt("score",0);
		// Coins go into the saved running total whether or not the score is a hiscore.
		Manager.Instance.data.totalCoins+=Manager.Instance.coins;
		SaveLoad.Save();
		if (newHiscore) {
			PlayerPrefs.SetInt("score",totalScore);
			SaveScoreToFB();
			
			
			Manager.Instance.PostDefaultEvent(Manager.Instance.hiscoreString(totalScore));
		}
		string nn = PlayerPrefs.GetString("NickName",string.Empty);
		// With a nickname already stored, the score is submitted at once; otherwise submission
		// waits until the nickname dialog is confirmed through DialogOK.
		if (nn != string.Empty) {
			SendScoreToParse(null);
		}
		
		
	}
	

	/// <summary>
	/// Scans the returned "data" array for the current user's entry and posts totalScore only if it
	/// beats that entry. If the user has no entry, nothing is posted. The loop stops at the first
	/// match.
	/// </summary>
	void FacebookDidGetScore(IGraphResult result) {
		if (String.IsNullOrEmpty(result.Error)) {
			var dictionary = JSON.Parse(result.RawResult);
			JSONArray scores = dictionary["data"].AsArray;
			
			foreach (JSONNode hit in scores) {
				String uid = hit["user"]["id"];
				if (uid==Manager.Instance.FBUserID) {
					int prev_score = hit["score"].AsInt;
					if (prev_score<totalScore) 
					{
						var dict = new Dictionary<string, string>();
				        dict["score"] = totalScore.ToString();
				        FB.API ("/me/scores", HttpMethod.POST, FacebookDidPostScore, dict);
					}
					break;
				}
			}
		}
	}
	/// <summary>
	/// The button handlers return early while the nickname dialog or the leaderboard is open, so
	/// clicks cannot reach buttons underneath.
	/// </summary>
	bool isAnythingOpen () {
		return inputDialog.isOpen || leaderboardGUI.isOpen;
	}
	
	/// <summary>
	/// Only reads the user's existing Facebook score; any post happens later in
	/// FacebookDidGetScore.
	/// </summary>
	void SaveScoreToFB() {
		if (FB.IsLoggedIn) {
			FB.API ("/"+Manager.Instance.FBUserID+"/scores", HttpMethod.GET, FacebookDidGetScore);
		}
	}
	
	
	void GameOverScreenComplete() {
		isOpen = true;
		// After 0.5 s, ScoreTick runs every 0.05 s until the displayed score reaches totalScore.
		InvokeRepeating("ScoreTick",0.5f,0.05f);
		rankBoard.GetComponent<LeaderboardRankingAlert>().Refresh();
	}
	
	
	/// <summary>
	/// Posts kills, coins and name as form fields to the score server and only logs the outcome.
	/// </summary>
	IEnumerator SaveScore(ScoreEntry se) {

		WWWForm form = new WWWForm();
		form.AddField( "kills", se.kills );
		form.AddField( "coins", se.coins );
		form.AddField( "name", se.name);
		WWW www = new WWW(Main.main.scoreServer, form);
		yield return www;
		if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.data);
		} else {
			Debug.Log("WWW Error: "+ www.error);
		}
	}
	
	/// <summary>
	/// A non-null sender means the call came from the dialog, so the typed nickname is stored for
	/// later rounds and the dialog is hidden. A null sender (from Open) falls back to the stored
	/// nickname.
	/// </summary>
	void SendScoreToParse(object sender) {
		string nn;
		if (sender!=null) {
			nn = (sender as InputDialog).currentValue;
			PlayerPrefs.SetString("NickName", nn);
			(sender as InputDialog).HideDialog();
		}
		else nn = PlayerPrefs.GetString("NickName", "jordan");
		ScoreEntry se = new ScoreEntry();
		se.coins = Manager.Instance.coins;
		se.kills = Manager.Instance.kills;
		se.name = nn;
		
		StartCoroutine(SaveScore(se));
	}
	/// <summary>
	/// Both handlers are removed after use, so opening the dialog again does not stack duplicate
	/// callbacks.
	/// </summary>
	void DialogOK (object sender) {
		SendScoreToParse(sender);
		FacebookInitComplete();
		inputDialog.onOK -= new InputDialog.InputDialogCallback(DialogOK);
		inputDialog.onCancel -= new InputDialog.InputDialogCallback(DialogCancel);
	}
	/// <summary>
	/// Cancelling submits no score and stores no nickname, but it still continues to the Facebook
	/// share.
	/// </summary>
	void DialogCancel (object sender) {
		(sender as InputDialog).HideDialog();
		FacebookInitComplete();
		inputDialog.onOK -= new InputDialog.InputDialogCallback(DialogOK);
		inputDialog.onCancel -= new InputDialog.InputDialogCallback(DialogCancel);
	}
	/// <summary>
	/// The message wording follows which counts are non-zero. When both are zero no branch matches,
	/// and the fallback gives "0 birds and 0 coins".
	/// </summary>
	void ShareNow () {
		string text = null;
		int kills = Manager.Instance.kills;
		int coins = Manager.Instance.coins;
				
		if (kills>0&&coins>0) {
			text="I just smashed "+kills+" birds and got "+coins+" coins!"; 
		}
		if (coins>0&&kills==0) {
			text="I just got "+coins+" coins!";
		}
		if (coins==0 && kills>0) {
			text="I just smashed "+kills+" birds!";
		}
		if (text==null) {
			text = "I just smashed "+kills+" birds and got "+coins+" coins!";
		}
			
		if (newHiscore) {
			text = "New hiscore! "+text;
		}
		FB.FeedShare(
    	    string.Empty,
    	    new Uri("https://bunnyhop.example/"),
    	    "Check out my BunnyHop Greatness!",
    	    "Play BunnyHop",
    	    text,
    	    new Uri("http://images.example/iTunesArtwork.png"),
    	    string.Empty,
    	    FBFeedComplete
    	);
			
		
	}
	
	/// <summary>
	/// Asks for a nickname only when none is stored; otherwise it goes straight to the Facebook
	/// step.
	/// </summary>
	void ShowNickNameDialog () {
		string nn = PlayerPrefs.GetString("NickName",string.Empty);
		if (nn==string.Empty) {
			inputDialog.label = "Please enter a nickname for posting the worldwide score.";
			inputDialog.onOK += new InputDialog.InputDialogCallback(DialogOK);
			inputDialog.onCancel += new InputDialog.InputDialogCallback(DialogCancel);
			inputDialog.ShowDialog();
			
		} else {
			FacebookInitComplete();	
		}
	}
	
	void FBFeedComplete (IResult result) {
		leaderboardGUI.ShowDialog();
	}
	
	void FacebookDidPostScore (IResult result) {
		
	}
	
	
	/// <summary>
	/// Records the logged-in user's id, which FacebookDidGetScore later matches against, and logs
	/// each granted permission before sharing.
	/// </summary>
	void AuthCallback (ILoginResult result) {
		if (FB.IsLoggedIn) 
		{
			AccessToken aToken = AccessToken.CurrentAccessToken;
			Manager.Instance.FBUserID = aToken.UserId;
			
			foreach(string perm in aToken.Permissions){
				Debug.Log(perm);
			}
			
			ShareNow();
		} else {
			Debug.Log("User cancelled login");
		}
	}

	
	
	/// <summary>
	/// Shares at once when already logged in; otherwise it requests read permissions, and
	/// AuthCallback carries on to the share.
	/// </summary>
	void FacebookInitComplete () {
		FBInited = true;
		if (FB.IsLoggedIn) {
			
			ShareNow();
		} else {
			FB.LogInWithReadPermissions(Manager.Instance.fbPerms, AuthCallback);
		}
		
	}
	
	void ShareClick() {
		if (isAnythingOpen()) return;
		// Hides the rank notice first if the player was just ranked.
		if (Manager.Instance.justGotRanked) rankBoard.GetComponent<LeaderboardRankingAlert>().HideRank();
		ShowNickNameDialog();
	}
	
	void MenuClick() {
		if (isAnythingOpen()) return;
		AutoFade.LoadLevel(0,0.5f,0.5f,Color.black);
	}
	
	void TryAgainClick() {
		if (isAnythingOpen()) return;
		AutoFade.LoadLevel(1,0.5f,0.5f,Color.black);
		// Stops the rank board's tween while the scene fade to level 1 runs.
		rankBoard.GetComponent<LeaderboardRankingAlert>().KillTween();
		
	}
	
	/// <summary>
	/// Reads both labels back as integers, so they must hold integer text. It adds one point per
	/// tick, so counting from 0 to 17 takes 17 ticks, about 0.85 s. The best label follows the
	/// count once it is passed.
	/// </summary>
	void ScoreTick() {
		int displayScore = int.Parse(totalTM.text);
		int bestScore = int.Parse(bestTM.text);
		if (displayScore>=totalScore) {
			CancelInvoke("ScoreTick");
			return;
		}
		displayScore++;
		totalTM.text = displayScore+"";
		if (bestScore<displayScore) bestTM.text = totalTM.text;
	}
	
	
	string BestNickName() {
		return PlayerPrefs.GetString("NickName",GenerateNickName());
	}
	/// <summary>
	/// Joins a random adjective and a random animal with a space. The int overload of Random.Range
	/// excludes its maximum, so every index is valid, and repeated words in the lists are more
	/// likely to be picked.
	/// </summary>
	public static string GenerateNickName () {
		string[] adjectives = "alpha,angry,bad,barbaric,bare,bitter,sweet,brave,brutal,crisp,crunchy,dancing,dangerous,dirty,dreaded,elastic,endless,dreaded,eternal,flaming,flying,forgotten,forsaken,freaky,frozen,furious,grim,gruesome,gutsy,cruel,desire,heavy,helpless,hidden,homeless,hungry,insane,intense,itchy,lefty,liquid,lone,lost,massive,meaty,mellow,modern,morbid,moving,nasty,needless,nervous,old,pointless,pure,rare,raw,reborn,rusty,richy,risky,rocking,rocky,rolling,rough,running,runny,rusty,ruthless,sad,screaming,serious,screamy,seriously,silly,skilled,sleepy,slidy,small,solid,steamy,stony,stormy,strange,stray,streaming,strong,supersonic,tainted,tidy,tough,sunny,unique,vicious,vital,wild,wooden,worthy,young,hearty,bad,beauty,boiling,brave,chicken,color,cool,crazy,cute,cute,cute,cutie,smokey,disco,drunken,drunken,dusty,eager,fast,fast,fatty,flower,grotesque,heavy,hilarious,honey,hot,hungry,icy,little,lone,lonesome,fisty,foxy,loose,lucky,maximum,minimum,mysterious,rapid,rebel,rotten,shining,skinny,sleepy,mini,maxi,misty,slimy,small,solid,stormy,strong,stupid,sunny,sweet,sweety,swift,sugar,doggy,spacy,stoned,stony,tasty,thirsty,tiny,ugly,warm,willy,beau,honey,beauty,chaos,circus,cult,pet".Split(',');
		string[] animals = "alligator,angel,antelope,ape,armadillo,baboon,baby,baby,baron,basilisk,bat,bear,bear,beaver,bella,bird,birdie,bison,boar,boy,buffalo,bull,bunny,bunny,butterfly,camel,canary,cat,cat,chameleon,cheetah,chick,child,chimpanzee,chinchilla,chipmunk,cobra,cockroach,colt,cougar,cow,coyote,crocodile,crow,cub,darling,deer,dingo,doe,doe,dog,dog,dog,doggy,doll,donkey,dormouse,dromedary,duck,duckbill,duckie,duckling,dugong,eagle,eaglet,elephant,elf,fairy,farrow,filly,finch,fish,flapper,flipper,foal,fox,fox,frog,froglet,gazelle,giraffe,girl,gnu,goat,gorilla,grizzly,guinea,hamster,hare,hatchling,hawk,hog,honey,honey,horse,hyena,ibis,impala,infant,iris,jackal,jaguar,joey,kangaroo,kid,kid,kiddie,king,kit,kitten,kitten,koala,lama,lamb,lamb,larva,lemur,leopard,lion,lion,lizard,llama,lovebird,lynx,man,mandrill,mare,mink,mole,monkey,moose,moose,moose,mouse,mouse,mule,musk-ox,mustang,nymph,ocelot,opossum,orangutan,otter,ox,panda,panther,panther,parakeet,parrot,pet,pig,pig,piglet,pink,pinkie,polar-bear,pony,prince,puglet,puma,pup,puppy,puppy,python,queen,rabbit,rabbit,raccoon,rat,rat,reindeer,reptile,rhino,salamander,seal,serpent,sheep,skunk,snake,snake,sparrow,spider,spider,springbok,squirrel,stallion,sugar,swallow,swan,sweety,tapir,tiger,tiger,toad,toddler,tumbler,turtle,viper,walrus,waterbuck,weasel,whale,whelp,wildcat,wolf,wolverine,wombat,woodchuck,wriggler,yak,zebra".Split(',');
		string word1 = adjectives[UnityEngine.Random.Range(0,adjectives.Length)];
		string word2 = animals[UnityEngine.Random.Range(0,animals.Length)];
		return word1 + " " + word2;
		
	}
	
	
}
