using UnityEngine;

// TutorialStageN 의 부모 (FrameMainGamePlay 가 panel_tutorial 에 붙인다)
public abstract class TutorialBase : MonoBehaviour
{
	// 손가락으로 누를 곳을 보여준다.
	protected void showHand(Vector3 position)
	{
		Transform hand = transform.FindChild("sprite_hand");
		hand.localPosition = position;
		hand.gameObject.SetActive(true);
	}

	// 튜토리얼이 끝나야 깃발에서 클리어된다.
	protected void endTutorial()
	{
		MgrGamePlay.Instance.isPlayingTutorial = false;
		transform.FindChild("sprite_hand").gameObject.SetActive(false);
		enabled = false;
	}
}
