using UnityEngine;

/// <summary> 바리케이드가 실제 플래이상에 나타나게해주는 함수 초기화대상
///  
/// </summary>
public class GamePlayLineSupport : GamePlayLine
{
    protected int colorType;
    protected int hitSide;
    private float lastSignTime;
    
    protected override void onUpdate()
    {
        base.onUpdate();
        
        // A lastSignTime of 0 means no line is active. If no onSign has arrived within two of the
        // current frame's deltas, the line and its collider collapse.
        if(lastSignTime > 0 && Time.time - lastSignTime > Time.deltaTime*2)
        {
            Debug.Log("stopLine");
            sprite_line.SetDimensions(0, 0);
            lineBoxCollider.size = Vector2.zero;
            lastSignTime = 0;
        }
    }

    /// <summary> 바리케이드의 각 정보들을 저장해주는 함수
    /// </summary>
    /// <param name="_colorType">Color type.</param>
    /// <param name="_hitSide">Hit side.</param>
    public virtual void onSign(int _colorType, int _hitSide)
    {
        colorType = _colorType;
        hitSide = _hitSide;
        // Callers must keep signing about once per frame, or onUpdate removes the line.
        lastSignTime = Time.time;
    }

    /// <summary> 선색과 방향에 따른 바리케이드 크기설정
    /// </summary>
    /// <param name="colorType">Color type.</param>
    /// <param name="direction">Direction.</param>
    protected void setLine(int colorType, int direction)
    {
        lineObject.setColorType(colorType);
    }
}
