/*
 * A save-point block. Landing on top of it stores its cell in the shared onSavePoint. Every
 * SaveBlock object with the same type number then refreshes, so only the block at onSavePoint
 * shows the active sprite and the two effect children. While a modal is active, onUpdate hides the
 * active block's effects and shows them again once the modal closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePlayObject_56 : GamePlayBlock {

    private GameObject effect0;
    private GameObject effect1;

    /// <summary>
    /// Set only on the block whose cell equals onSavePoint, and read by onUpdate.
    /// </summary>
    private bool showEffect = false;

    public GamePlayObject_56() { }

   
    protected override void onAwake()
    {
        base.onAwake();
        effect0 = transform.FindChild("effect_block_save_0").gameObject;
        effect1 = transform.FindChild("effect_block_save_1").gameObject;

    }

    protected override void onInit()
    {
        base.onInit();
        jumpPower = MgrGamePlay.Instance.jumpNormalSpeed;
    }

    ///////////////////////////////////////////
    public override void onStart()
    {
        base.onStart();
        // The state is refreshed on every start, so a save point held in onSavePoint shows as
        // active right away.
        updateActiveState();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
        // Only the active save point toggles its effects against the modal flag.
        if(showEffect)
        {
            if(RootData.instance.m_root.m_activatedModal)
            {
                if (effect0.activeSelf)
                {
                    effect0.SetActive(false);
                }

                if(effect1.activeSelf)
                {
                    effect1.SetActive(false);
                }
            }
            else
            {
                 if (effect0.activeSelf == false)
                {
                    effect0.SetActive(true);
                }

                if(effect1.activeSelf == false)
                {
                    effect1.SetActive(true);
                }
            }
        }
    }

    protected override void collisionEnterTopBall(Collision2D collision)
    {     
        base.collisionEnterTopBall(collision);
        // Landing again on the current save point changes nothing, and the refresh is skipped.
        if(MgrGamePlay.Instance.onSavePoint.x == x &&  MgrGamePlay.Instance.onSavePoint.y == y )       
        {     
            return;
        }
        else   
        {
             MgrGamePlay.Instance.onSavePoint.x = x;
            MgrGamePlay.Instance.onSavePoint.y = y;   
        }

        // Runs only after onSavePoint has been updated, so every block compares against the new
        // cell.
        dispatchActiveState();    
    }

    void dispatchActiveState()
    {
        List<GamePlayObject> list = MgrGamePlay.Instance.getObjectList(GAME_PLAY_OBJECT_TYPE.SaveBlock);
        int len = list.Count;
        for(int i = 0; i < len; i++)
        {
            // The type check guards the cast to GamePlayObject_56.
            if(list[i].type == type )
            {
                 ((GamePlayObject_56)list[i]).updateActiveState();
            }
        }
    }

    /// <summary>
    /// Compares this block's cell with onSavePoint and sets the sprite, the effect children and
    /// showEffect to match.
    /// </summary>
    public void updateActiveState()
    {
        if(MgrGamePlay.Instance.onSavePoint.x == x &&  MgrGamePlay.Instance.onSavePoint.y == y)
        {
            showEffect = true;     
            sprite.spriteName = "gameplay_object_56_1";
            transform.FindChild("effect_block_save_0").gameObject.SetActive(true);
            transform.FindChild("effect_block_save_1").gameObject.SetActive(true);
        }
        else
        {
            showEffect = false;     
             sprite.spriteName = "gameplay_object_56_0";
           transform.FindChild("effect_block_save_0").gameObject.SetActive(false);
            transform.FindChild("effect_block_save_1").gameObject.SetActive(false);
        }
    }
}
