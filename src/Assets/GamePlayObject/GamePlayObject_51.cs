/*
 * The block alternates on a timer between a passable state (passActiveState 0, collider off) and a
 * solid state (1, collider on), with a short fade of a child sprite between them. onUpdate starts
 * the fade coroutine once the wait for the current state has passed. The coroutine flips
 * passActiveState and restarts the timer. When the block turns solid while the ball sits inside a
 * 24-unit box around it, the game is set to DEAD.
 */
using UnityEngine;
using System.Collections;

public class GamePlayObject_51 : GamePlayBlock {


    /// <summary>
    /// Wait times in seconds, indexed by passActiveState: 2.5 while passable and 3.0 while solid.
    /// </summary>
    private static float[] TIME_ARRAY = {2.5f, 3.0f};

    /// <summary>
    /// True while the fade coroutine runs, so onUpdate doesn't start a second one.
    /// </summary>
    private bool isFlicking = false;
    private UISprite flickSprite;
    private float lastCheckTime;
    private Coroutine updateFlickStateCoru;


    private BoxCollider2D boxCollider;

    public GamePlayObject_51() { }

    protected override void onAwake()
    {
        base.onAwake();
        flickSprite = transform.FindChild("sprite").GetComponent<UISprite>();

        boxCollider = GetComponent<BoxCollider2D>();
    }
    protected override void onInit()
    {
        base.onInit();
        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
    }


    /// ///////////////////////////////////////
    public override void onStart()
    {
        // Stops a fade left over from an earlier run, so it can't change the alpha or state after
        // the reset below.
        if(updateFlickStateCoru != null)
        {
            StopCoroutine(updateFlickStateCoru);
        }

        base.onStart();
        passActiveState = 0;
        isFlicking = false;
        flickSprite.alpha = 0;
        // Staggers blocks by subType. Example: subType 2 makes the first switch come 1.0 s later
        // than subType 0, at start + 1.0 + 2.5 s.
        lastCheckTime = Time.time + (subType * 0.5f);
        sprite.spriteName = "gameplay_object_" + type + "_0";
        sprite.MakePixelPerfect();

    }

    protected override void onUpdate()
    {
        base.onUpdate();
        // Starts a switch when no fade is running and the wait for the current state has passed.
        if (isFlicking == false && Time.time > TIME_ARRAY[passActiveState] + lastCheckTime)
        {
            lastCheckTime = Time.time;
            updateFlickStateCoru = StartCoroutine("updateFlickState");
        }

        // The collider is enabled only in the solid state 1.
        boxCollider.enabled = passActiveState == 0 ? false : true;
    }
 

    /// <summary>
    /// Left empty, so the ball entering this block's trigger has no effect here.
    /// </summary>
    protected override void onTriggerEnterBall(Collider2D collider)
    {
       
    }

    IEnumerator updateFlickState()
    {
        isFlicking = true;

        if (passActiveState == 0)
        {
            flickSprite.alpha = 0;
            // The alpha rises by deltaTime × 5 per frame, so the fade in takes about 0.2 s.
            for (float time = 0; time < 1.0f; )
            {
                flickSprite.alpha = time;
                time += Time.deltaTime * 5;
                yield return new WaitForEndOfFrame();
            }
            flickSprite.alpha = 1;
            // The state turns solid only after the fade in has finished.
            passActiveState = 1;
            // 공이 그 자리에 있을경우
            if (transform.localPosition.x-24f <=  MgrGamePlay.Instance.ballObject.transform.localPosition.x
                && transform.localPosition.y+24f >=  MgrGamePlay.Instance.ballObject.transform.localPosition.y
                && transform.localPosition.x+24f >= MgrGamePlay.Instance.ballObject.transform.localPosition.x
                && transform.localPosition.y-24f <=  MgrGamePlay.Instance.ballObject.transform.localPosition.y)
            {
                MgrGamePlay.Instance.setGamePlayState(GAME_PLAY_STATE.DEAD);
            }
        }
        else
        {
            flickSprite.alpha = 1;
            // Fades out over about 0.2 s before returning to the passable state.
            for (float time = 1; time > 0; )
            {
                flickSprite.alpha = time;
                time -= Time.deltaTime * 5;
                yield return new WaitForEndOfFrame();
            }
            flickSprite.alpha = 0;
            passActiveState = 0;
        }

        // Restarts the timer at the end of the fade, so the next wait is counted from here.
        lastCheckTime = Time.time;
        isFlicking = false;

    }
  
}
