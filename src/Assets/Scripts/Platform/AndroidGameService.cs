/*
 * Drives Google Play Games real-time matches on top of BaseGameService: it activates the Play
 * Games platform before authenticating, creates one-opponent quick games, and moves mRoomState
 * through the listener callbacks the SDK invokes. Messages are small byte arrays whose first byte
 * is a MessageType and whose payload is floats and ints packed with BitConverter at offsets 1 and
 * 5. After a room connects, each side sends its country, win/lose counts and a check-master
 * packet; the side whose sendTime is later picks the stage and broadcasts it, and both start play
 * through the active main frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using devpotLib;

public class AndroidGameService : BaseGameService, RealTimeMultiplayerListener {

	PlayGamesPlatform playGamesPlatform;
	bool showingWaitingRoom;
	/// <summary>
	/// Opponent's first start X/Y from the 'f' packet; cleared on each QuickGame and used to offset
	/// incoming ball positions.
	/// </summary>
	public float firstXOther = 0f;
	public float firstYOther = 0f;

	public AndroidGameService () {
	}
	
	/// <summary>
	/// Activate makes Play Games the Social.Active platform, so the base class's
	/// Social.localUser.Authenticate goes through it.
	/// </summary>
	public override void Authenticate(System.Action<bool> AuthResult) {
		playGamesPlatform = PlayGamesPlatform.Activate();
		base.Authenticate(AuthResult);
	}

	/// <summary>
	/// The base runs the caller's callback before the display name is stored, so that callback
	/// still sees the previous GameDebug.nickname; OnRoomConnected later compares participants
	/// against this name.
	/// </summary>
	protected override void authenticateResult(bool success) {
		base.authenticateResult(success);
		Debug.Log("authenticateResult 0: "+playGamesPlatform);
		GameDebug.nickname = playGamesPlatform.GetUserDisplayName();
		Debug.Log("authenticateResult 1");
	}

	public override void signOut() {
		base.signOut();
		if (playGamesPlatform != null) {
			playGamesPlatform.SignOut();
		}
		playGamesPlatform = null;
	}

	/// <summary>
	/// While authentication is pending the request is dropped; when signed in, a room is created
	/// unless one is already connecting; otherwise it signs in first and creates the room from the
	/// callback. sendTime is stamped just before creation and later decides who picks the stage.
	/// </summary>
	public override void  QuickGame() {
		Debug.Log("##### call QuickGame: "+Authenticated+", "+mRoomState);

		base.QuickGame();
		if (Authenticating) {

		} else if (Authenticated) {
			if (mRoomState != RoomState.Connecting) {
				MgrGamePlay.Instance.sendTime = Time.time;
				mRoomState = RoomState.Connecting;
				PlayGamesPlatform.Instance.RealTime.CreateQuickGame(QuickGameOpponents, QuickGameOpponents, GameVariant, this);
				RootData.instance.m_root.ShowLoading(true);
			}
		} else {
			System.Action<bool> call = delegate(bool success) {
				if (success) {
					MgrGamePlay.Instance.sendTime = Time.time;
					mRoomState = RoomState.Connecting;
					PlayGamesPlatform.Instance.RealTime.CreateQuickGame(QuickGameOpponents, QuickGameOpponents, GameVariant, this);
					RootData.instance.m_root.ShowLoading(true);
				}
			};
			Authenticate(call);
		}
		// Runs on every branch, even when the room will only be created later from the
		// authentication callback.
		firstXOther = firstYOther = 0f;
	}

	public override void LeaveRoom() {
		Debug.Log("##### call LeaveRoom");
		base.LeaveRoom();
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		RootData.instance.m_root.ShowLoading(false);
	}
	
	/// <summary>
	/// On success the opponent's name is taken from any connected participant whose display name
	/// differs from the local nickname (the last such one if several), then the three greeting
	/// packets are sent; on failure loading is hidden and the state becomes SetupFailed.
	/// </summary>
	public void OnRoomConnected(bool success) {
		Debug.Log("##### call OnRoomConnected: "+success);
		if (success) {
			RootBase.GetRoot.DetachFrame(FRAME_NAME.ModalAlert);

			mRoomState = RoomState.Playing;
			List<Participant> players = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
			foreach (Participant _participant in players) {
				if (GameDebug.GOOGLE_LOG) { Debug.Log("##### OnRoomConnected0 "+_participant); }
				if (_participant != null) {
					if (GameDebug.GOOGLE_LOG) { Debug.Log("##### OnRoomConnected1 "+_participant.ParticipantId+" disName: "+_participant.DisplayName); }
					if (!GameDebug.nickname.Equals(_participant.DisplayName)) {
						MgrGamePlay.Instance.otherPlayerName = _participant.DisplayName;
					}
				}
			}
			
			BroadCastCountry();  // 나의 국가정보를 전송
			BroadCastWinCount(UserData.instance.getWinCount(), UserData.instance.getLoseCount());
			BroadCastCheckMaster(MgrGamePlay.Instance.sendTime, UserData.instance.getLastClearStageIndex());
		} else {
			if (GameDebug.GOOGLE_LOG) { Debug.Log("#### OnRoomConnected2"); }
			RootData.instance.m_root.ShowLoading(false);
			mRoomState = RoomState.SetupFailed;
		}
		showingWaitingRoom = false;
	}

	public override void OnLeftRoom() {
		Debug.Log("##### call OnLeftRoom");
		base.OnLeftRoom();
		mRoomState = RoomState.Aborted;
		// Clearing the ball makes later position packets be ignored, since the receive handler
		// requires MultiBall.
		mMultiBall = null;
		mOtherEndTime = 0f;
	}

	public void OnPeersConnected(string[] peers) {	// 접속한 상대의 participantId 가 전달된다
		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### call OnPeersConnected"+peers.Length); }
		foreach (string playerId in peers) {
			Participant _participant =  PlayGamesPlatform.Instance.RealTime.GetParticipant (playerId);
			if (_participant != null) {
				if (GameDebug.GOOGLE_LOG) { Debug.Log("##### OnPeersConnected _participant "+_participant.ParticipantId+" disName: "+_participant.DisplayName); }
			}
		}
	}
	
	public void OnParticipantLeft(Participant participant) {

		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### call OnParticipantLeft  " + participant.ParticipantId +" / "+participant.DisplayName); }
	}

	/// <summary>
	/// The match is aborted only if it was Playing and fewer than two participants remain; loading
	/// is hidden and CallBackDisconnectedPeer is invoked in every case.
	/// </summary>
	public void OnPeersDisconnected(string[] peers) {

		if (GameDebug.GOOGLE_LOG) { Debug.Log("##### call OnPeersDisconnected "+peers.Length); }
		foreach (string playerId in peers) {
			Participant _participant =  PlayGamesPlatform.Instance.RealTime.GetParticipant (playerId);
			if (_participant != null) {
				if (GameDebug.GOOGLE_LOG) { Debug.Log("##### OnPeersDisconnected  "+_participant.ParticipantId+" disName: "+_participant.DisplayName); }
			}
		}
		List<Participant> players = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
		if (mRoomState == RoomState.Playing) {
			if (players == null || players.Count < 2) {
				mRoomState = RoomState.Aborted;
			}

		}
		RootData.instance.m_root.ShowLoading(false);
		CallBackDisconnectedPeer();
	}

	/// <summary>
	/// The first progress report opens the waiting room; a further report while showingWaitingRoom
	/// is still set (OnRoomConnected clears it) is treated as a failed setup and leaves the room.
	/// </summary>
	public void OnRoomSetupProgress(float progress) {
		Debug.Log("##### call OnRoomSetupProgress: "+showingWaitingRoom+", "+progress);
		if (!showingWaitingRoom) {
			showingWaitingRoom = true;
			PlayGamesPlatform.Instance.RealTime.ShowWaitingRoomUI ();
			mRoomState = RoomState.Watting;
		} else {
			showingWaitingRoom = false;
			mRoomState = RoomState.SetupFailed;
			LeaveRoom();
			RootData.instance.m_root.ShowLoading(false);
		}
	}
		
	// Invoked when someone sends you a message
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte [] data) {
		// Each branch checks the length its payload needs before reading, so a truncated packet of
		// a known type falls through and is ignored.
		if (data == null || data.Length == 0) {
			return;
		}
		if (data[0] == (byte)MessageType.Position && MultiBall != null && data.Length >= 9) {	// 'p'
			float x = System.BitConverter.ToSingle (data, 1);
			float y = System.BitConverter.ToSingle (data, 5);
			// The remote ball is shifted by the difference of the two first start X values; e.g.
			// my start 2.0, theirs 5.0 and a received x of 6.0 place it at 3.0. Y is used
			// unchanged.
			float deltaX = (this.firstXMy-this.firstXOther);
			MultiBall.transform.position = new Vector2((x+deltaX), y);
		} else if (data[0] == (byte)MessageType.Country && data.Length >= 3) {	// 'c'
			string _mOtherLocale = System.Text.Encoding.ASCII.GetString (data, 1, 2);
			MgrGamePlay.Instance.otherPlayerCountry = _mOtherLocale;
			RootBase.GetRoot.Notify(NOTIFICATION_TYPE.UPDATE_MULTI_OTHER_PLAYER_INFO);
			if (GameDebug.GOOGLE_LOG) { Debug.Log("##### Other user Country: " + _mOtherLocale); }
		} else if (data[0] == (byte)MessageType.End && data.Length >= 5) {	// 'e'
			mOtherEndTime = System.BitConverter.ToSingle (data, 1);
			if (GameDebug.GOOGLE_LOG) { Debug.Log("##### Other user EndTime: " + mOtherEndTime); }
			// A local gamePlayTime of 0 is read as not finished yet, so the opponent wins;
			// otherwise the shorter time wins and a tie goes to the opponent.
			if (MgrGamePlay.Instance.gamePlayTime == 0f) {
				if (GameDebug.GOOGLE_LOG) { Debug.Log("##### other player win "); }
				MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_LOSE);
			} else if (MgrGamePlay.Instance.gamePlayTime < mOtherEndTime) {
				if (GameDebug.GOOGLE_LOG) { Debug.Log("##### player win "); }
				MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_WIN);
			} else {
				if (GameDebug.GOOGLE_LOG) { Debug.Log("##### other player win "); }
				MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_LOSE);
			}
		} else if (data[0] == (byte)MessageType.WinLose && data.Length >= 9) {	// 'w'
			MgrGamePlay.Instance.otherPlayerWin = System.BitConverter.ToInt32 (data, 1);
			MgrGamePlay.Instance.otherPlayerLose = System.BitConverter.ToInt32 (data, 5);
			RootBase.GetRoot.Notify(NOTIFICATION_TYPE.UPDATE_MULTI_OTHER_PLAYER_INFO);
			if (GameDebug.GOOGLE_LOG) { Debug.Log("##### other use win/lose/level: " + MgrGamePlay.Instance.otherPlayerWin + ", " + MgrGamePlay.Instance.otherPlayerLose); }
		} else if (data[0] == (byte)MessageType.FirstStartPosition && data.Length >= 9) {	// 'f'
			firstXOther = System.BitConverter.ToSingle (data, 1);
			firstYOther = System.BitConverter.ToSingle (data, 5);
		} else if (data[0] == (byte)MessageType.MapInfo && data.Length >= 9) { // 'm'
			float time = System.BitConverter.ToSingle (data, 1);
			int stageIndex = System.BitConverter.ToInt32 (data, 5);
			// The time field is not used; an index outside the multi-stage table is dropped
			// without starting play.
			if (stageIndex >= 0 && stageIndex < MgrTable.GetList<MultiStageTableData>().Count) {
				MgrGamePlay.Instance.sendRandomStage = stageIndex;
				RootBase.GetRoot.GetActiveMainFrame().SendMessage("StartMultiPlay", MgrGamePlay.Instance.sendRandomStage);
			}
			
		} else if (data[0] == (byte)MessageType.LoadingComplete) {	// 'l'
			isOtherUserLoadingComplete = true;
		} else if (data[0] == (byte)MessageType.CheckMaster && data.Length >= 9) {	// 's'
			float otherTime = System.BitConverter.ToSingle (data, 1);
			int otherLastClearStage = System.BitConverter.ToInt32	(data, 5);

			Debug.Log("##### Check RoomMaster > Me : " + MgrGamePlay.Instance.sendTime.ToString() + " Other : " + otherTime.ToString());
			if(otherTime < MgrGamePlay.Instance.sendTime)	{
						// Random.Range with ints excludes the upper bound, giving stages 0 to 29;
						// only when both players have cleared past stage 99 does the range cover
						// the whole table.
						MgrGamePlay.Instance.sendRandomStage = Random.Range (0, 30);
						if(otherLastClearStage > 99 && UserData.instance.getLastClearStageIndex() > 99)	{
							MgrGamePlay.Instance.sendRandomStage =	Random.Range (0, MgrTable.GetList<MultiStageTableData>().Count);
						}
						Debug.Log("##### Send Map > " + MgrGamePlay.Instance.sendRandomStage.ToString() + " > Me : " + UserData.instance.getLastClearStageIndex() + " > Other : " + otherLastClearStage);
						BroadCastMapInfo (MgrGamePlay.Instance.sendTime, MgrGamePlay.Instance.sendRandomStage);
						RootBase.GetRoot.GetActiveMainFrame().SendMessage("StartMultiPlay", MgrGamePlay.Instance.sendRandomStage);
				}
		}		
		
	}

	public override void BroadCastLoadingComplete() {
		base.BroadCastLoadingComplete();
		// Send buffers are shared fields reused by every call, so each send only rewrites the type
		// byte and payload.
		mLoadingComplete[0] = (byte)MessageType.LoadingComplete;
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, mLoadingComplete);
	}


	public override void BroadCastPosition(float posX, float posY) {
		base.BroadCastPosition(posX, posY);
		// Layout is type byte, x float at offset 1 and y float at offset 5, 9 bytes in all,
		// matching what the 'p' branch of the receiver reads.
		mPosPacket [0] = (byte) MessageType.Position;
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (posX), 0, mPosPacket, 1, 4);
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (posY), 0, mPosPacket, 5, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (false, mPosPacket);  // false : unreliable
	}

	public override void BroadCastCountry() {
		base.BroadCastCountry();
		mCountryPacket [0] = (byte)MessageType.Country;
		byte[] b = System.Text.Encoding.ASCII.GetBytes (UserData.instance.mLocale);
		// Only the first two ASCII bytes of the locale are copied, the same two bytes the 'c'
		// branch reads back.
		System.Buffer.BlockCopy (b, 0, mCountryPacket, 1, 2);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, mCountryPacket);  // true : reliable
	}

	public override void BroadCastWinCount(int win, int lose) {
		base.BroadCastWinCount(win, lose);
		mWinLosePacket[0] = (byte) MessageType.WinLose;
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (win), 0, mWinLosePacket, 1, 4);
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (lose), 0, mWinLosePacket, 5, 4);
		
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, mWinLosePacket);
	}

	public override void BroadCastEnd(float fPlayTime) {
		base.BroadCastEnd(fPlayTime);
		mEndPacket [0] = (byte) MessageType.End;
		// The payload is the finishing play time, which the receiver compares with its own
		// gamePlayTime.
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (fPlayTime), 0, mEndPacket, 1, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, mEndPacket);
	}

	public override void BroadCastMapInfo (float time, int index) {
		base.BroadCastMapInfo(time, index);
		mMapInfoPacket [0] = (byte) MessageType.MapInfo;
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (time), 0, mMapInfoPacket, 1, 4);
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (index), 0, mMapInfoPacket, 5, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, mMapInfoPacket);
	}

	public override void BroadCastFirstStartPosition (float x, float y) {
		base.BroadCastFirstStartPosition(x, y);
		mFirstStart [0] = (byte)MessageType.FirstStartPosition;
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (x), 0, mFirstStart, 1, 4);
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (y), 0, mFirstStart, 5, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, mFirstStart);
		Debug.Log("##### BroadCastFirstStartPosition : " + x.ToString() + " / " + y.ToString());
	}

	/// <summary>
	/// Carries sendTime and the last cleared stage index, read by the 's' branch to decide which
	/// side picks the map.
	/// </summary>
	public override void BroadCastCheckMaster (float time, int lastClearStage) {
		base.BroadCastCheckMaster(time, lastClearStage);
		mCheckMaster [0] = (byte)MessageType.CheckMaster;
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (time), 0, mCheckMaster, 1, 4);
		System.Buffer.BlockCopy (System.BitConverter.GetBytes (lastClearStage), 0, mCheckMaster, 5, 4);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, mCheckMaster);
		Debug.Log("##### BroadCastCheckMaster : " + time.ToString());
	}

	/// <summary>
	/// Maps indices 0 to 12 to achievement id strings; any other index yields an empty string.
	/// </summary>
	public override string getAchievementID(int index) {
		if (index == 0) {
			return "ACHIEVEMENT_ID_00";	// participation
		} else if (index == 1) {
			return "ACHIEVEMENT_ID_01";	// expert
		} else if (index == 2) {
			return "ACHIEVEMENT_ID_02";	// mulitplayer_Beginner
		} else if (index == 3) {
			return "ACHIEVEMENT_ID_03";	// mulitplayer_expert
		} else if (index == 4) {
			return "ACHIEVEMENT_ID_04";	// neverending
		} else if (index == 5) {
			return "ACHIEVEMENT_ID_05";	// neverending_expert
		} else if (index == 6) {
			return "ACHIEVEMENT_ID_06";	// trapper
		} else if (index == 7) {
			return "ACHIEVEMENT_ID_07";	// trapper_expert
		} else if (index == 8) {
			return "ACHIEVEMENT_ID_08";	// wanderer
		} else if (index == 9) {
			return "ACHIEVEMENT_ID_09";	// wanderer_expert
		} else if (index == 10) {
			return "ACHIEVEMENT_ID_10";	// newbie
		} else if (index == 11) {
			return "ACHIEVEMENT_ID_11";	// newbie_expert
		} else if (index == 12) {
			return "ACHIEVEMENT_ID_12";	// Presenter
		} 
		return string.Empty;
	}
	
	/// <summary>
	/// Indices 0 to 2 map to leaderboard ids; any other index yields an empty string.
	/// </summary>
	public override string getLeaderboardID(int index) {
		if (index == 0) {
			return "LEADERBOARD_ID_00";	// ranking1
		} else if (index == 1) {
			return "LEADERBOARD_ID_01";	// ranking2
		} else if (index == 2) {
			return "LEADERBOARD_ID_02";	// ranking3
		}
		return string.Empty;
	}
}
