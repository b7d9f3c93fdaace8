/// <summary>
/// Acts as a switch-driven wall: it becomes a solid collider with the "_1" sprite while
/// switchNormalFlag for its subType is true, and otherwise a disabled trigger with the "_0" sprite.
/// It is refreshed on start and whenever a GamePlayObject_18 dispatches a change.
/// </summary>
public class GamePlayObject_17 : GamePlayBlock
{
    protected override void onInit()
    {
        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
        sprite.spriteName = "gameplay_object_" + type + "_0";
        sprite.MakePixelPerfect();
    }

    public override void onStart()
    {
        base.onStart();

        updateActiveState();
    }

    public void updateActiveState()
    {
        // A subType missing from the dictionary is treated as off.
        if (MgrGamePlay.Instance.switchNormalFlag.ContainsKey(subType) && MgrGamePlay.Instance.switchNormalFlag[subType])
        {
            sprite.spriteName = "gameplay_object_" + type + "_" + subType + "_1";
            objCollider.isTrigger = false;
            objCollider.enabled = true;
            passActiveState = 1;
        }
        else
        {
            sprite.spriteName = "gameplay_object_" + type + "_" + subType + "_0";
            objCollider.isTrigger = true;
            objCollider.enabled = false;
            passActiveState = 0;
        }
    }
}
