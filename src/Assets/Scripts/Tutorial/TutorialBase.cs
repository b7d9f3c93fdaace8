using UnityEngine;

// TutorialStageN 의 부모 (FrameMainGamePlay 가 panel_tutorial 에 붙인다)
public abstract class TutorialBase : MonoBehaviour
{
}
