/*
 * Reacts when a "play_ball" trigger enters a pickup. Each type check is a separate if on
 * this.type, so at most the matching branch acts. Type 5 records a star, the Flag type ends the
 * stage or match, and 101–104 set a ball action state. The star and action branches also play a
 * sound and particle and hand the object to putGamePlayObject.
 */
using UnityEngine;

public class GamePlayItem : GamePlayObject {
	
	public override void onStart()
	{
		base.onStart();
	}
	
	private void OnTriggerEnter2D(Collider2D collider) {
		if( collider.gameObject.tag == "play_ball") {
			if( this.type == 5) {
				MgrSound.instance.PlayFX("sn7");
				// Same cell key as elsewhere: for x=4, y=1, cellCountX=8 the key is 12.
				int aKey = x + y*MgrGamePlay.Instance.currentGridMapData.cellCountX;
				MgrGamePlay.Instance.gainStarPoint.Add(aKey);
				MgrGamePlay.Instance.gainStarCount++;
				MgrGamePlay.Instance.playAttachParticle("effect_star_destruction", transform.parent, transform.localPosition);
				MgrGamePlay.Instance.putGamePlayObject(this);
			}
			
			if( this.type == (int)GAME_PLAY_OBJECT_TYPE.Flag) {
				if( MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.MULTI_PLAY ) {
					// Elapsed time since gameStartTime is broadcast before the result is decided.
					MgrGamePlay.Instance.gamePlayTime = Time.time - MgrGamePlay.Instance.gameStartTime;
					MgrGPG.instance.gameService.BroadCastEnd(MgrGamePlay.Instance.gamePlayTime);
					// An other-end time of 0 counts as the opponent not having finished, so this
					// player wins. Otherwise the smaller time wins: other 30.2 against mine 31.0
					// loses. Equal times win, because the comparison is strict.
					if( MgrGPG.instance.gameService.mOtherEndTime == 0) {
						MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_WIN);
					} else {
						if( MgrGPG.instance.gameService.mOtherEndTime < MgrGamePlay.Instance.gamePlayTime) {
							MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_LOSE);
						} else {
							MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.MULTI_WIN);
						}
					}
					
				} else if( MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.TUTORIAL_PLAY ){
					// In a tutorial, the flag clears only once isPlayingTutorial is false.
					if( !MgrGamePlay.Instance.isPlayingTutorial){
						MgrGamePlay.Instance.setStageClearIndex();
						MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.CLEAR);
					}
				} else if( MgrGamePlay.Instance.getGamePlayType() == GAME_PLAY_TYPE.NORMAL_PLAY ){
					MgrGamePlay.Instance.setStageClearIndex();
					MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.CLEAR);
				} else {
					// Other play types clear without calling setStageClearIndex.
					MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.CLEAR);
				}
			}
			if( this.type == 101) {
				MgrSound.instance.PlayFX("sn6");
				MgrGamePlay.Instance.playAttachParticle("effect_item_destruction", transform.parent, transform.localPosition);
				// Types 101 to 104 differ only in the action state they set.
				MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.DoubleJump_0);
				MgrGamePlay.Instance.putGamePlayObject(this);
			}
			if( this.type == 102) {
				MgrSound.instance.PlayFX("sn6");
				MgrGamePlay.Instance.playAttachParticle("effect_item_destruction", transform.parent, transform.localPosition);
				MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.DoubleJump_1);
				MgrGamePlay.Instance.putGamePlayObject(this);
			}
			if( this.type == 103) {
				MgrSound.instance.PlayFX("sn6");
				MgrGamePlay.Instance.playAttachParticle("effect_item_destruction", transform.parent, transform.localPosition);
				MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.Teleport);
				MgrGamePlay.Instance.putGamePlayObject(this);
			}
			if( this.type == 104) {
				MgrSound.instance.PlayFX("sn6");
				MgrGamePlay.Instance.playAttachParticle("effect_item_destruction", transform.parent, transform.localPosition);
				MgrGamePlay.Instance.setBallActionState(GAME_PLAY_BALL_ACTION_STATE.PowerFul);
				MgrGamePlay.Instance.putGamePlayObject(this);
			}
		}
	}

}
