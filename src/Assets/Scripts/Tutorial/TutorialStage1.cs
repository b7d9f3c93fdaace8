using UnityEngine;

// 1 스테이지: 화면 오른쪽을 눌러 공을 오른쪽으로 보내면 끝난다.
public class TutorialStage1 : TutorialBase
{
	void Start()
	{
		showHand(new Vector3(320.0f, -200.0f, 0.0f));
	}

	void Update()
	{
		Vector2 cell = MgrGamePlay.Instance.getCoordinate(MgrGamePlay.Instance.ballObject.transform.localPosition);
		if (cell.x >= MgrGamePlay.Instance.currentGridMapData.beginX + 2)
			endTutorial();
	}
}
