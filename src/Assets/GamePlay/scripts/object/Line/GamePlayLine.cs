/*
 * Sizes a straight barrier line that runs from this block's grid cell in one of four directions.
 * onUpdate keeps the block's x and y in step with its local position. drawLineToDirection then
 * scans the play manager's active objects for the nearest blocking object in that row or column,
 * and stretches the child sprite and its 2D box collider either up to that object or to the map
 * edge. When the line stops at an object, it reports that object through onHitObject. Subclasses
 * choose the direction and react to hits, and the child line object later reads the collider's
 * shape to tell horizontal lines from vertical ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> 맵에 고정된 완전직선노멀 바리케이드 오브젝트 클레스
/// </summary>
public class GamePlayLine : GamePlayBlock
{
    /// <summary>
    /// BLUE_COLOR_TYPE is the value 0 that the child line object treats as bouncy; any other color
    /// value makes contact with the ball fatal.
    /// </summary>
    protected static int BLUE_COLOR_TYPE = 0;
    protected static int RED_COLOR_TYPE = 1;
    /// <summary>
    /// Direction codes read by drawLineToDirection; TOP means a smaller grid y and LEFT a smaller
    /// grid x.
    /// </summary>
    protected static int TOP_DIRECTION = 0;
    protected static int RIGHT_DIRECTION = 1;
    protected static int BOTTOM_DIRECTION = 2;
    protected static int LEFT_DIRECTION = 3;

    protected UISprite sprite_line = null;
    protected BoxCollider2D lineBoxCollider = null;
    protected GamePlayLineObject lineObject = null;
    /// <summary>
    /// Private and never reassigned, so it stays the zero vector and every draw puts the sprite
    /// back at this block's own origin.
    /// </summary>
    private Vector3 position = new Vector3();
    /// <summary>
    /// Nearest blocking object found by the last draw, or null when the line ran to the map edge;
    /// onStart clears it, and so does the start of each draw.
    /// </summary>
    public GamePlayObject targetObject = null;

    /// <summary> 오토
    /// 
    /// </summary>
    protected override void onAwake()
    {
        base.onAwake();
        // The sprite, its collider and the line object all sit on the same child named
        // sprite_line; if that child is missing, FindChild returns null and the GetComponent call
        // throws.
        sprite_line = transform.FindChild("sprite_line").GetComponent<UISprite>();
        lineBoxCollider = sprite_line.GetComponent<BoxCollider2D>();
        lineObject = sprite_line.GetComponent<GamePlayLineObject>();
    }

    /// <summary> 각 객체마다 갖은 트랜스폼들을 초기화할수있게해주는 함수
    /// </summary>
    public override void onStart()
    {
        base.onStart();
        
        // Starts with an empty line: a zero-size sprite and collider show nothing and collide with
        // nothing until a direction is drawn.
        targetObject = null;
        sprite_line.SetDimensions(0, 0);
        lineBoxCollider.size = new Vector2(0, 0);
    }

    /// <summary> 현재 위치를 격자좌표로 갱신하는 함수
    /// </summary>
    protected override void onUpdate()
    {
        base.onUpdate();

        // The grid coordinates are truncated to int, and every draw method compares other objects
        // against these x and y, so a draw uses the cell from the most recent update.
        Vector2 coordinate = MgrGamePlay.Instance.getCoordinate(transform.localPosition);
        x = (int)coordinate.x;
        y = (int)coordinate.y;
    }

    /// <summary> 밑에시그널을 받아서 직선의 콜라이더길이와 방향을 정해주는함수 
    /// 오른쪽그리기,왼쪽그리기,아래쪽그리기,위쪽그리기 각 찾은 대상객체 와 보틀날아가는 도중 각각에 된 충돌체 사이의 길이계산
    /// </summary>
    /// <param name="direction">Direction.</param>
    protected void drawLineToDirection(int direction)
    {
        // Codes outside 0 to 3 match no branch and leave the line as it was.
        if (direction == TOP_DIRECTION)
        {
            drawLineToTop();
        }
        else if (direction == RIGHT_DIRECTION)
        {
            drawLineToRight();
        }
        else if (direction == BOTTOM_DIRECTION)
        {
            drawLineToBottom();
        }
        else if (direction == LEFT_DIRECTION)
        {
            drawLineToLeft();
        }
    }

    /// <summary>
    /// Hook run after the line has been sized against a found target; it is not called when the
    /// line reaches the map edge.
    /// </summary>
    protected virtual void onHitObject(GamePlayObject obj)
    { }

    /// <summary> 왼쪽그리기 
    /// </summary>
    private void drawLineToLeft()
    {
        targetObject = null;
        // Picks the nearest blocker to the left: same row, smaller x and canPass false. Keeping
        // the largest such x gives the closest one, and on equal x the first one enumerated stays.
        foreach (KeyValuePair<int, GamePlayObject> items in MgrGamePlay.Instance.objectActivities)
        {
            if (items.Value != null)
            {
                if (items.Value != this)
                {
                    if (items.Value.y == y && items.Value.x < x && items.Value.canPass() == false)
                    {
                        if (targetObject == null || targetObject.x < items.Value.x)
                        {
                            targetObject = items.Value;
                        }
                    }
                }
            }
        }

        if (targetObject == null)
        {
            // With no blocker, the line runs to the left edge: (x+1) cells, e.g. x=3 with a
            // 100-unit cell gives 400. The Right pivot anchors the sprite's right end at the
            // origin so it grows leftward, and the collider offset of minus half its length covers
            // the same span.
            sprite_line.pivot = UIWidget.Pivot.Right;
            sprite_line.transform.localPosition = position;
            float distance = (x + 1) * MgrGamePlay.Instance.screenCellSize;
            // The sprite length is truncated to int and drawn 8 thick, while the collider keeps
            // the float length and is 12 thick.
            sprite_line.SetDimensions((int)distance, 8);
            lineBoxCollider.size = new Vector2(distance, 12);
            lineBoxCollider.offset = new Vector2(distance / -2, 0);
        }
        else
        {
            // Movers are measured by the actual local x gap instead of whole cells, so the line
            // follows the mover's current position.
            if (targetObject.isMover)
            {
                sprite_line.pivot = UIWidget.Pivot.Right;
                sprite_line.transform.localPosition = position;
                float distance = Mathf.Abs(targetObject.transform.localPosition.x - transform.localPosition.x);
                sprite_line.SetDimensions((int)distance, 8);
                lineBoxCollider.size = new Vector2(distance, 12);
                lineBoxCollider.offset = new Vector2(distance / -2, 0);
                onHitObject(targetObject);
            }
            else if (targetObject.isLauncher)
            {
                sprite_line.pivot = UIWidget.Pivot.Right;
                sprite_line.transform.localPosition = position;
                // Stops half a cell short of a launcher: x=5, target x=2 and cell 100 give
                // 3*100-50 = 250.
                float distance = (x - targetObject.x) * MgrGamePlay.Instance.screenCellSize - (MgrGamePlay.Instance.screenCellSize / 2);
                sprite_line.SetDimensions((int)distance, 8);
                lineBoxCollider.size = new Vector2(distance, 12);
                lineBoxCollider.offset = new Vector2(distance / -2, 0);
                onHitObject(targetObject);
            }
            else
            {
                sprite_line.pivot = UIWidget.Pivot.Right;
                sprite_line.transform.localPosition = position;
                // Any other blocker gets the full cell gap, e.g. 300 for the same numbers.
                float distance = (x - targetObject.x) * MgrGamePlay.Instance.screenCellSize;
                sprite_line.SetDimensions((int)distance, 8);
                lineBoxCollider.size = new Vector2(distance, 12);
                lineBoxCollider.offset = new Vector2(distance / -2, 0);
                onHitObject(targetObject);
            }
        }
    }

    /// <summary> 오른쪽그리기
    /// </summary>
    private void drawLineToRight()
    {
        targetObject = null;
        // Mirror of the left scan: same row, larger x, keeping the smallest such x as the nearest.
        foreach (KeyValuePair<int, GamePlayObject> items in MgrGamePlay.Instance.objectActivities)
        {
            if (items.Value != null)
            {
                if (items.Value != this)
                {
                    if (items.Value.y == y && items.Value.x > x && items.Value.canPass() == false)
                    {
                        if (targetObject == null || targetObject.x > items.Value.x)
                        {
                            targetObject = items.Value;
                        }
                    }
                }
            }
        }

        if (targetObject == null)
        {
            // The Left pivot and a positive collider offset make the line extend rightward from
            // the origin.
            sprite_line.pivot = UIWidget.Pivot.Left;
            sprite_line.transform.localPosition = position;
            // Runs to the right edge: (cellCountX - x) cells, e.g. 10 columns, x=3 and cell 100
            // give 700.
            float distance = (MgrGamePlay.Instance.currentGridMapData.cellCountX - x) * MgrGamePlay.Instance.screenCellSize;
            sprite_line.SetDimensions((int)distance, 8);
            lineBoxCollider.size = new Vector2(distance, 12);
            lineBoxCollider.offset = new Vector2(distance / 2, 0);
        }
        else
        {
            if (targetObject.isMover)
            {
                sprite_line.pivot = UIWidget.Pivot.Left;
                sprite_line.transform.localPosition = position;
                float distance = Mathf.Abs(targetObject.transform.localPosition.x - transform.localPosition.x);
                sprite_line.SetDimensions((int)distance, 8);
                lineBoxCollider.size = new Vector2(distance, 12);
                lineBoxCollider.offset = new Vector2(distance / 2, 0);
                onHitObject(targetObject);
            }
            else if (targetObject.isLauncher)
            {
                sprite_line.pivot = UIWidget.Pivot.Left;
                sprite_line.transform.localPosition = position;
                // Same half-cell shortening as on the left; the cell size is cast to int before
                // multiplying, so if it is fractional the product loses the fraction while the
                // subtracted half keeps it.
                float distance = (targetObject.x - x) * (int)MgrGamePlay.Instance.screenCellSize - (MgrGamePlay.Instance.screenCellSize / 2);
                sprite_line.SetDimensions((int)distance, 8);
                lineBoxCollider.size = new Vector2(distance, 12);
                lineBoxCollider.offset = new Vector2(distance / 2, 0);
                onHitObject(targetObject);
            }
            else
            {
                sprite_line.pivot = UIWidget.Pivot.Left;
                sprite_line.transform.localPosition = position;
                float distance = (targetObject.x - x) * (int)MgrGamePlay.Instance.screenCellSize;
                sprite_line.SetDimensions((int)distance, 8);
                lineBoxCollider.size = new Vector2(distance, 12);
                lineBoxCollider.offset = new Vector2(distance / 2, 0);
                onHitObject(targetObject);
            }
        }
    }

    /// <summary> 위쪽그리기
    /// </summary>
    private void drawLineToTop()
    {
        targetObject = null;
        // Upward means a smaller grid y: same column, y less than ours, keeping the largest such y
        // as the nearest.
        foreach (KeyValuePair<int, GamePlayObject> items in MgrGamePlay.Instance.objectActivities)
        {
            if (items.Value != null)
            {
                if (items.Value != this)
                {
                    if (items.Value.x == x && items.Value.y < y && items.Value.canPass() == false)
                    {
                        if (targetObject == null || targetObject.y < items.Value.y)
                        {
                            targetObject = items.Value;
                        }
                    }
                }
            }
        }

        if (targetObject == null)
        {
            sprite_line.pivot = UIWidget.Pivot.Bottom;
            sprite_line.transform.localPosition = position;
            // Runs to the top edge: (y+1) cells, e.g. y=4 and cell 100 give 500; the Bottom pivot
            // and positive y offset make it grow upward in local space.
            float distance = (y + 1) * MgrGamePlay.Instance.screenCellSize;
            sprite_line.SetDimensions(8, (int)distance);
            lineBoxCollider.size = new Vector2(12, distance);
            lineBoxCollider.offset = new Vector2(0, distance / 2);
        }
        else
        {
            if (targetObject.isMover)
            {
                sprite_line.pivot = UIWidget.Pivot.Bottom;
                sprite_line.transform.localPosition = position;
                // Movers above are measured by the actual local y gap.
                float distance = Mathf.Abs(targetObject.transform.localPosition.y - transform.localPosition.y);
                sprite_line.SetDimensions(8, (int)distance);
                lineBoxCollider.size = new Vector2(12, distance);
                lineBoxCollider.offset = new Vector2(0, distance / 2);
                onHitObject(targetObject);
            }
            else if (targetObject.isLauncher)
            {
                sprite_line.pivot = UIWidget.Pivot.Bottom;
                sprite_line.transform.localPosition = position;
                float distance = (y - targetObject.y) * MgrGamePlay.Instance.screenCellSize - (MgrGamePlay.Instance.screenCellSize / 2);
                sprite_line.SetDimensions(8, (int)distance);
                lineBoxCollider.size = new Vector2(12, distance);
                lineBoxCollider.offset = new Vector2(0, distance / 2);
                onHitObject(targetObject);
            }
            else
            {
                sprite_line.pivot = UIWidget.Pivot.Bottom;
                sprite_line.transform.localPosition = position;
                // Plain blockers above stop a fifth of a cell short: y=6, target y=2 and cell 100
                // give 400-20 = 380.
                float distance = (y - targetObject.y) * MgrGamePlay.Instance.screenCellSize - (MgrGamePlay.Instance.screenCellSize / 5);
                sprite_line.SetDimensions(8, (int)distance);
                lineBoxCollider.size = new Vector2(12, distance);
                lineBoxCollider.offset = new Vector2(0, distance / 2);
                onHitObject(targetObject);
            }
        }
    }

    /// <summary> 아래쪽그리기
    /// </summary>
    private void drawLineToBottom()
    {
        targetObject = null;
        // Downward means a larger grid y; the smallest such y is kept as the nearest.
        foreach (KeyValuePair<int, GamePlayObject> items in MgrGamePlay.Instance.objectActivities)
        {
            if (items.Value != null)
            {
                if (items.Value != this)
                {
                    if (items.Value.x == x && items.Value.y > y && items.Value.canPass() == false)
                    {
                        if (targetObject == null || targetObject.y > items.Value.y)
                        {
                            targetObject = items.Value;
                        }
                    }
                }
            }
        }

        if (targetObject == null)
        {
            sprite_line.pivot = UIWidget.Pivot.Top;
            sprite_line.transform.localPosition = position;
            // Runs to the bottom edge: (cellCountY - y) cells, e.g. 12 rows, y=4 and cell 100 give
            // 800; the Top pivot and negative offset grow it downward.
            float distance = (MgrGamePlay.Instance.currentGridMapData.cellCountY - y) * MgrGamePlay.Instance.screenCellSize;
            sprite_line.SetDimensions(8, (int)distance);
            lineBoxCollider.size = new Vector2(12, distance);
            lineBoxCollider.offset = new Vector2(0, distance / -2);
        }
        else
        {
            if (targetObject.isMover)
            {
                sprite_line.pivot = UIWidget.Pivot.Top;
                sprite_line.transform.localPosition = position;
                float distance = Mathf.Abs(targetObject.transform.localPosition.y - transform.localPosition.y);
                sprite_line.SetDimensions(8, (int)distance);
                lineBoxCollider.size = new Vector2(12, distance);
                lineBoxCollider.offset = new Vector2(0, distance / -2);
                onHitObject(targetObject);
            }
            else if (targetObject.isLauncher)
            {
                sprite_line.pivot = UIWidget.Pivot.Top;
                sprite_line.transform.localPosition = position;
                // Stops half a cell short of a launcher below, while other blockers below get the
                // full cell gap, unlike the fifth-cell trim used upward.
                float distance = (targetObject.y - y) * MgrGamePlay.Instance.screenCellSize - (MgrGamePlay.Instance.screenCellSize / 2);
                sprite_line.SetDimensions(8, (int)distance);
                lineBoxCollider.size = new Vector2(12, distance);
                lineBoxCollider.offset = new Vector2(0, distance / -2);
                onHitObject(targetObject);
            }
            else
            {
                sprite_line.pivot = UIWidget.Pivot.Top;
                sprite_line.transform.localPosition = position;
                float distance = (targetObject.y - y) * MgrGamePlay.Instance.screenCellSize;
                sprite_line.SetDimensions(8, (int)distance);
                lineBoxCollider.size = new Vector2(12, distance);
                lineBoxCollider.offset = new Vector2(0, distance / -2);
                onHitObject(targetObject);
            }
        }
    }
}
