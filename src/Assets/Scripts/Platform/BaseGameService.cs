/*
 * Holds the state and preallocated packet buffers shared by platform game services and wraps
 * Unity's Social API for sign-in, achievements and leaderboards. Authenticate guards against
 * overlapping sign-ins with mAuthenticating and hands the stored callback the result in
 * authenticateResult. The multiplayer hooks here only log or do nothing; a platform subclass
 * overrides them, and getAchievementID/getLeaderboardID supply the ids the posting methods report
 * under.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Multiplayer;

public class BaseGameService {
	/// <summary>
	/// Used as both the minimum and maximum opponents for quick games, requesting exactly one
	/// opponent.
	/// </summary>
	protected const int QuickGameOpponents = 1;
	protected const int GameVariant = 0;
	protected const int MinOpponents = 1;
	protected const int MaxOpponents = 3;

	public MgrGPG mInstance;
	public float firstXMy = 0f;
	protected bool mAuthenticating = false;
	/// <summary>
	/// Each buffer is one type byte plus its payload of 4 bytes per float or int, e.g. position
	/// 1+4+4 = 9, end 1+4 = 5, country 1+2 = 3.
	/// </summary>
	protected byte[] mLoadingComplete = new byte[1];
	protected byte[] mFirstStart = new byte[9];
	protected byte[] mCheckMaster = new byte[9];

	protected byte[] mPosPacket = new byte[9];
	protected byte[] mCountryPacket = new byte[3];
	protected byte[] mWinLosePacket = new byte[9];
	protected byte[] mEndPacket = new byte[5];
	protected byte[] mMapInfoPacket = new byte[9];
	/// <summary>
	/// The remote player's ball, moved by incoming position packets; while it is null those packets
	/// are ignored.
	/// </summary>
	public Transform mMultiBall = null;
	public float mOtherEndTime = 0f;
	protected bool aha = false;
	public RoomState mRoomState;
	public bool isOtherUserLoadingComplete = false;

	private Action<bool>	mAuthCallback;
	public Action CallBackDisconnectedPeer;
	public bool isConnected;
	public bool isMatchStarted;
	public GK_PlayerConnectionState state;

	public BaseGameService () {
	}
	
	/// <summary>
	/// A call made while one is already running is ignored and its callback never fires; if already
	/// signed in, the callback runs at once with true and is not stored.
	/// </summary>
	public virtual void Authenticate(Action<bool> AuthResult) {
		if (mAuthenticating) {
			Debug.LogWarning("Ignoring repeated call to Authenticate().");
			return;
		}
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### Authenticate: "+Authenticated); }
		if (Authenticated) {
			AuthResult(true);
			return;
		}
		mAuthenticating = true;

		mAuthCallback = AuthResult;
		Social.localUser.Authenticate (authenticateResult);
	}

	/// <summary>
	/// The flag is cleared only after the callback returns, so an Authenticate call made from
	/// inside the callback is ignored.
	/// </summary>
	protected virtual void authenticateResult(bool success) {
		mAuthCallback(success);
		mAuthenticating = false;
	}

	public virtual void signOut () {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### signOut"); }
	}

	public bool Authenticating {
		get {
			return mAuthenticating;
		}
	}

	/// <summary>
	/// Reads Social.Active, so the answer depends on whichever platform was activated.
	/// </summary>
	public bool Authenticated {
		get {
			return Social.Active.localUser.authenticated;
		}
	}
	public RoomState State {
		get {
			return mRoomState;
		}
	}
	public Transform MultiBall {
		get {
			return mMultiBall;
		}
		set {
			mMultiBall = value;
		}
	}
	public virtual void QuickGame() {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### QuickGame: "+Authenticated+", "+mRoomState); }
		isOtherUserLoadingComplete = false; // 로딩완료 플레그 초기화
	}

	public virtual void BroadCastLoadingComplete() {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### Send LoadingComplete."); }
	}

	public virtual void LeaveRoom() {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### LeaveRoom: "+Authenticated+", "+mRoomState); }
	}

	public virtual void OnLeftRoom() {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### OnLeftRoom  "); }
	}

	public virtual void OnPeersConnected(string[] peers) {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### OnPeersConnected"+peers.Length); }
	}

	public virtual void OnParticipantLeft(Participant participant) {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### OnParticipantLeft  " + participant.ParticipantId +" / "+participant.DisplayName); }
	}

	public virtual void OnPeersDisconnected(string[] peers) {

	}

	public virtual void BroadCastFirstStartPosition(float x, float y) {

	}
	
	public virtual void BroadCastCheckMaster (float time, int lastClearStage) {
		
	}
	public virtual void OnRoomSetupProgress(float progress) {
		Debug.Log ("OnRoomSetupProgress: "+aha+", "+progress);
	}
		
	// Invoked when someone sends you a message
	public virtual void OnRealTimeMessageReceived(bool isReliable, string senderId, byte [] data) {
	}

	public virtual void  BroadCastPosition(float posX, float posY) {
		
	}
	public virtual void  BroadCastCountry() {
		
	}

	public virtual void  BroadCastWinCount(int win, int lose) {
		
	}
	public virtual void  BroadCastEnd(float fPlayTime) {
		
	}
	public virtual void  BroadCastMapInfo (float time, int index) {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### BroadCastMapInfo: "+time+", "+index); }
	}

	/// <summary>
	/// While sign-in is in progress the request is dropped; otherwise it signs in if needed and
	/// shows the UI only on success.
	/// </summary>
	public virtual void ShowAchievementsUI(){
		Debug.Log("ShowAchievementsUI 0");
		if (Authenticating) { // already processing a previous authentication request
			
		} else if (Authenticated) {
			Social.ShowAchievementsUI();
		} else {
			Action<bool> call = delegate(bool success) {
				if (success) {
					Social.ShowAchievementsUI();
				} 
			};
			Authenticate(call);
		}
	}

	/// <summary>
	/// Same three-way flow as ShowAchievementsUI, with numbered log lines marking which branch ran.
	/// </summary>
	public virtual void ShowLeaderboardUI(){
		Debug.Log("ShowLeaderboardUI 0");
		if (Authenticating) { // already processing a previous authentication request
			Debug.Log("ShowLeaderboardUI 1");
		} else if (Authenticated) {
			Debug.Log("ShowLeaderboardUI 2");
			Social.ShowLeaderboardUI();
			Debug.Log("ShowLeaderboardUI 3");
		} else {
			Debug.Log("ShowLeaderboardUI 4");
			Action<bool> call = delegate(bool success) {
				Debug.Log("ShowLeaderboardUI 6 : "+success);
				if (success) {
					Social.ShowLeaderboardUI();
				} 
			};
			Debug.Log("ShowLeaderboardUI 5");
			Authenticate(call);
		}
	}
	
	/// <summary>
	/// Does nothing when not signed in, and does not start a sign-in; the id comes from the
	/// overridable getLeaderboardID, which is empty in this base class, and the outcome is only
	/// logged.
	/// </summary>
	public void PostToLeaderboard (int index, int score) {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### PostToLeaderboard : "+getLeaderboardID(index)+"/"+score); }
		if (Authenticated) {
			Social.ReportScore (score, getLeaderboardID(index), delegate(bool success) {
				if (success) {
					if (GameDebug.GOOGLE_LOG) { Debug.Log("##### success report leaderboard "); }
				} else {
					if (GameDebug.GOOGLE_LOG) { Debug.Log("##### failed report leaderboard "); }
				}
			});
		}
	}
	/// <summary>
	/// Same flow as PostToLeaderboard for achievements; progress is passed to Social.ReportProgress
	/// unchanged.
	/// </summary>
	public void PostToAchievement (int index, double progress) {
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### PostToAchievement : "+getAchievementID(index)+"/"+progress); }
		if (Authenticated) {
			Social.ReportProgress(getAchievementID(index), progress, 
			                      delegate(bool success) {
				if (success) {
					if (GameDebug.GOOGLE_LOG) { Debug.Log("##### success report achievement "); }
				} else {
					if (GameDebug.GOOGLE_LOG) { Debug.Log("##### failed report achievement "); }
				}

			});
		}
	}

	/// <summary>
	/// Hooks for platform subclasses; the base class has no ids.
	/// </summary>
	public virtual string getAchievementID(int index) {
		return string.Empty;
	}
	
	public virtual string getLeaderboardID(int index) {
		return string.Empty;
	}
}
