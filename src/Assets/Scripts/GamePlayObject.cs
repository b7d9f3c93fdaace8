/*
 * Base component for grid objects. Awake caches the sprite, collider and rigidbody, then calls
 * onAwake, and Update calls onFixedUpdate then onUpdate each frame. Unity collision and trigger
 * callbacks forward to protected virtual hooks. setData stores type and pass flags, then runs
 * onInit. onStart copies the start cell into x and y and picks a sprite from type and subType.
 * Static fields hold the last ball collision across all instances. The two checkBallBoundsSide
 * overloads decide which face of a cell the ball struck, using the neighbouring cells to decide if
 * a face is open.
 */
using UnityEngine;

public class GamePlayObject : MonoBehaviour {
	protected UISprite sprite;
	protected Collider2D objCollider;
	protected Rigidbody2D objRigidbody;
	public int startX;
	public int startY;
	public int x;
	public int y;
	public int type;
	public int subType;
	public int passActiveState; // <0 : active state, 0 = pass, >0 : active state
	public bool deepPassFlag; // 몬스터가 죽더라고 패스하는지 체크
	public bool isEnemy; // 몬스터 종류인지
	/// <summary>
	/// A value of 0 turns off repeat-hit skipping for this object. Positive values group objects,
	/// so consecutive hits within one group can be skipped.
	/// </summary>
	protected int collisionOverlapGroup = 0;
	public bool isMover;
	protected bool isSideBounds = true;
	public float jumpPower = 0;
	public bool isDisposable;
	/// <summary>
	/// These statics are shared by every instance, so a hit on one object changes how the next hit
	/// on any other object is treated.
	/// </summary>
	protected static float lastCollisionTime = 0;
	protected static int lastCollisionOverlapGroup = -1;
	protected static int lastCollisionType = -1;
	public static BoundsSide lastBoundsSide = BoundsSide.None;
	public bool isLauncher;
	
	
	// Use this for initialization
	void Awake () {
		// Subclass setup belongs in onAwake, which runs after these components are cached.
		sprite = GetComponent<UISprite>();
		objCollider = GetComponent<Collider2D>();
		objRigidbody = GetComponent<Rigidbody2D>();
		onAwake();
	}
	
	void Update() {
		// onFixedUpdate is driven from Update, so it runs once per rendered frame, not per physics
		// step.
		onFixedUpdate();
		onUpdate();
	}
	
	protected virtual  void onAwake()
	{
	}
	protected virtual  void onInit()
	{
	}
	public virtual void onStart()
	{
		x = startX;
		y = startY;
		// Uses the UISprite cached in Awake; getSpriteName reads type and subType, so setData and
		// setSubType need to come first.
		sprite.spriteName = getSpriteName();
		sprite.MakePixelPerfect();
	}
	
	public virtual  void onResetData()
	{
	}
	public virtual void onEnter()
	{
		
	}
	
	protected virtual void onUpdate()
	{
	}
	
	protected virtual void onFixedUpdate()
	{
	}
	public void setData(int _type, int _passActiveState, bool _deepPassFlag)
	{
		type = _type;
		passActiveState = _passActiveState;
		deepPassFlag = _deepPassFlag;
		// onInit runs last, so overrides see the new type and pass flags.
		onInit();
	}
	public void setSubType(int _subType)
	{
		subType = _subType;
	}
	public int getGamePlayObjectType()
	{
		return type;
	}
	
	/// <summary>
	/// Unity message forwarded to the virtual hook that subclasses override.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision) {
		onCollisionEnter2D(collision);
	}
	private void OnTriggerEnter2D(Collider2D collider) {
		onTriggerEnter2D(collider);
	}
	
	#region 충돌 처리
	// 이 함수는 공만 이벤트 처리하고 다른 객체와의 충돌은 면체크를 한다.
	protected virtual void onTriggerEnter2D(Collider2D collider) {
		
	}
	protected virtual void onTriggerEnterBall(Collider2D collider) {
		// A ball trigger is ignored when this object shares a positive overlap group with the last
		// recorded one. Two adjacent cells in group 3 therefore record only the first trigger.
		if(collisionOverlapGroup > 0 && collisionOverlapGroup == lastCollisionOverlapGroup ) {
			return;
		}
		lastCollisionTime = Time.time;
		lastCollisionType = type;
		lastCollisionOverlapGroup = collisionOverlapGroup;
		
	}
	protected virtual void onTriggerEnterBlock(Collider2D collider) {
	}
	protected virtual void onCollisionEnter2D(Collision2D collision) {
	}
	protected virtual void onCollisionEnterBlock(Collision2D collision) {
	}
	
	protected virtual void onCollisionEnterBall(Collision2D collision, BoundsSide boundsSide)
	{
		// Both branches update the same four static fields; this one also logs. Subclass code
		// after the base call still runs either way.
		if(lastBoundsSide != BoundsSide.None && collisionOverlapGroup > 0 && collisionOverlapGroup == lastCollisionOverlapGroup ) {
		   
			lastCollisionTime = Time.time;
			lastCollisionType = type;
			lastCollisionOverlapGroup = collisionOverlapGroup;
			lastBoundsSide = boundsSide;
			Debug.Log ("return collision [" + gameObject.name + "] : " + boundsSide + ", " + collisionOverlapGroup + ", " + lastCollisionOverlapGroup + ", " + Time.time + ", "+ lastCollisionTime);
			return;
		}
		lastCollisionTime = Time.time;
		lastCollisionType = type;
		lastCollisionOverlapGroup = collisionOverlapGroup;
		lastBoundsSide = boundsSide;
	}
	protected virtual void collisionEnterTopBall(Collision2D collision)
	{
	}
	protected virtual void collisionEnterBottomBall(Collision2D collision)
	{
	}
	protected virtual void collisionEnterLeftBall(Collision2D collision)
	{
	}
	protected virtual void collisionEnterRightBall(Collision2D collision)
	{
	}
	
	protected BoundsSide checkBlockBoundsSide(Collision2D collision)
	{
		Vector2 boxSize = GetComponent<BoxCollider2D>().size;
		boxSize = Vector2.Scale(boxSize, transform.localScale);
		// The split angle is atan(width/height) in degrees. A square box gives 45°, so Top covers
		// up to 45° from up, Left and Right up to 45° from the sides, and the rest is Bottom. A
		// 2x1 box gives 63.4° for Top and 26.6° for the sides.
		float angle = Mathf.Atan(boxSize.x/boxSize.y)*Mathf.Rad2Deg;
		float angleModify = 90 - angle;
		Vector3 aDitVector3 = (Vector3)collision.contacts[0].point - transform.position;

		if ( Vector3.Angle( aDitVector3, transform.up) <= angle) {
			return BoundsSide.Top;
		}
		if ( Vector3.Angle( aDitVector3, transform.right) <= angleModify) {
			return BoundsSide.Right;
		} 
		if ( Vector3.Angle( aDitVector3, -transform.right) <= angleModify) {
			return BoundsSide.Left;
		}
		return BoundsSide.Bottom;
	}
	
	public virtual bool canPass()
	{
		// deepPassFlag takes precedence. Otherwise only passActiveState 0 passes; any other value
		// blocks.
		if( this.deepPassFlag ) {
			return true;
		}
		if( this.passActiveState == 0) {
			return true;
		}
		return false;
	}
	
	public virtual bool canMagnet()
	{
		return !this.canPass();
	}
	
	public virtual bool isPortal()
	{
		// Only types 25 and 26 return true.
		return (type == 25) ||
			(type == 26) ;
	}
	
	public virtual string getSpriteName()
	{
		// Type 7 with subType 2 gives "gameplay_object_7_2"; with subType 0 it gives
		// "gameplay_object_7".
		return  "gameplay_object_"+(this.subType > 0 ? type+"_"+subType : ""+type);
	}
	
	
	
	
	protected BoundsSide checkBallBoundsSide(Collision2D collision, Vector3 objVelocity, float objSize, float boxSize, 
	                                          GamePlayObject top, GamePlayObject bottom, GamePlayObject left, GamePlayObject right)
	{
		// Contacts are tested in order and the first one that classifies decides; no contacts at
		// all gives None. localPosition values are compared directly, so both transforms are taken
		// to share a parent space.
		for(int i= 0; i < collision.contacts.Length; i++) {
			Vector3 otherPos = collision.contacts[i].collider.transform.localPosition;
			Vector3 pos = transform.localPosition;
			
			// 파싱된 오브젝트는 자식의 포지션으로 대체한다.
			if( transform.GetComponent<GamePlayObject>() == null) {
				pos = transform.parent.localPosition;	
			}
			
			// 센터체크가 되면 충돌방향체크를 하지 않고 바로 자기가 충돌한 블록을 삭제요청
			if(otherPos.x > pos.x - (boxSize/2)+0 && 
			   otherPos.x < pos.x + (boxSize/2)-0 &&
			   otherPos.y < pos.y + (boxSize/2)-0 && 
			   otherPos.y > pos.y - (boxSize/2)+0) {
				// Center is returned when the contact collider's centre lies strictly inside this
				// cell's square. With boxSize 100 at the origin, that means |dx| < 50 and |dy| <
				// 50.
				return BoundsSide.Center;
			}
			
			bool isLeft = false;
			bool isRight = false;
			
			// A side needs the centre almost fully outside the cell. With box 100 and ball 40,
			// isLeft needs x <= pos.x - 69 while y stays within the cell's height.
			isLeft =    otherPos.x <= pos.x - (boxSize/2+objSize/2-1) && 
			otherPos.y <= pos.y + (boxSize/2)-0 && 
			otherPos.y >= pos.y - (boxSize/2)+0;
			// 가운데 걸리면 방향 체크안되서 볼구가 이상하게 튀는거라 x에 차이 값 추가
			isRight =  otherPos.x >= pos.x + (boxSize/2+objSize/2-1) && 
			otherPos.y <= pos.y + (boxSize/2)-0 && 
			otherPos.y >= pos.y - (boxSize/2)+0;
			
			// 센터에 걸린경우 체크하는 방식 변경. ex : 상단으로 튕긴 볼인데 옆에가 포탈이여서 치우처 옆으로 튕김. 이건 상단 튕김이 맞는거임
			if(pos.x - (boxSize/1.3f) <= otherPos.x && 
			   pos.x + (boxSize/1.3f) >= otherPos.x && 
			   otherPos.y > pos.y + (boxSize/3)) {
				// The top zone is a horizontal span of ±boxSize/1.3 (±76.9 for 100) above pos.y +
				// boxSize/3. It applies only when vertical speed is <= 0 or > 0.8. Top is returned
				// if the cell above is empty, is a mover while this is not, is a portal, or is
				// passable; a solid top neighbour falls through to the next tests.
				if( BounceBallNew.currentVeclocity.y <= 0 || 0.8f < BounceBallNew.currentVeclocity.y) {
					if(top == null) {
						return BoundsSide.Top;
					} else {
						if(!this.isMover && top.isMover ){
							return BoundsSide.Top;
						} else if(top.isPortal() || top.canPass()) {
							return BoundsSide.Top;
						} 
					}
				}
			}
			// Bottom uses the same span below pos.y - boxSize/3 and requires the ball to be
			// rising.
			if(pos.x - (boxSize/1.3f) <= otherPos.x && 
			   pos.x + (boxSize/1.3f) >= otherPos.x &&
			   otherPos.y < pos.y - (boxSize/3) && 
			   BounceBallNew.currentVeclocity.y > 0) {
				if(bottom == null) {
					return BoundsSide.Bottom;
				} else {
					if(!this.isMover && bottom.isMover ){
						return BoundsSide.Bottom;
					} else if(bottom.isPortal() || bottom.canPass()) {
						return BoundsSide.Bottom;
					} 
				}
			}
			// Left needs the ball moving right or standing still, and a left neighbour that is
			// empty, or a portal or passable one with jumpPower <= 0.
			if(isLeft && objVelocity.x >= 0 ) {
				if(left != null) {
					if(left.isPortal() || left.canPass()){
						if(left.jumpPower <= 0) {
							return BoundsSide.Left;
						}
					}
				} else {
					return BoundsSide.Left;
				}
			}
			if(isRight && objVelocity.x <= 0 ) {
				if(right != null) {
					if(right.isPortal() || right.canPass()){
						if(right.jumpPower <= 0) {
							return BoundsSide.Right;
						}
					}
				} else {
					return BoundsSide.Right;
				}
			}
		}
		// None means no contact matched a face; onCollisionEnterBall then moves nothing.
		return BoundsSide.None;
	}
	
	// 적기등 밟은거 체크용 함수
	protected BoundsSide checkBallBoundsSide(Transform objectTrans, Vector3 objVelocity, float objSize, float boxSize)
	{
		// This Transform overload fetches its own neighbours and reads the ball's position from
		// the given transform.
		GamePlayObject aObjectBottom = MgrGamePlay.Instance.getObject(x, y+1);
		GamePlayObject aObjectTop = MgrGamePlay.Instance.getObject(x, y-1);
		GamePlayObject aObjectLeft = MgrGamePlay.Instance.getObject(x-1, y);
		GamePlayObject aObjectRight = MgrGamePlay.Instance.getObject(x+1, y);
		
		Vector3 otherPos = objectTrans.localPosition;
		Vector3 pos = transform.localPosition;
		
		// 파싱된 오브젝트는 자식의 포지션으로 대체한다.
		if( transform.GetComponent<GamePlayObject>() == null) {
			pos = transform.parent.localPosition;	
		}
		
		// 센터체크가 되면 충돌방향체크를 하지 않고 바로 자기가 충돌한 블록을 삭제요청
		if(otherPos.x - objSize/2 > pos.x - (boxSize/2)+0 && 
		   otherPos.x + objSize/2 < pos.x + (boxSize/2)-0 && 
		   otherPos.y + objSize/2 < pos.y + (boxSize/2)-0 && 
		   otherPos.y - objSize/2 > pos.y - (boxSize/2)+0) {
			// Unlike the contact overload, Center here needs the whole ball inside the cell, edges
			// included.
			return BoundsSide.Center;
		}
		
		bool isLeft = false;
		bool isRight = false;
		
		// Sides are split only by x against the cell centre. At equal x both are true, and Left is
		// tested first.
		isLeft =    otherPos.x <= pos.x;
		isRight =  otherPos.x >= pos.x;
		
		// 센터에 걸린경우 체크하는 방식 변경. ex : 상단으로 튕긴 볼인데 옆에가 포탈이여서 치우처 옆으로 튕김. 이건 상단 튕김이 맞는거임
		bool isCenter =  pos.x - (boxSize/1.3f) <= otherPos.x && 
		pos.x + (boxSize/1.3f) >= otherPos.x && 
		BounceBallNew.currentVeclocity.y < 0;
		// isCenter already requires falling (vy < 0). A rising ball makes isCenter false, which is
		// what lets the Bottom test below run.
		if( isCenter && otherPos.y > pos.y + (boxSize/3)) {
			if(aObjectTop == null) {
				return BoundsSide.Top;
			} else {
				if(!this.isMover && aObjectTop.isMover ){
					return BoundsSide.Top;
				} else if(aObjectTop.isPortal() || aObjectTop.canPass()) {
					return BoundsSide.Top;
				} 
			}
		}
		// Bottom needs the ball below the cell's lower third and rising, with an open bottom
		// neighbour, as in the top test.
		if( !isCenter && 
		   otherPos.y < pos.y - (boxSize/3) && 
		   BounceBallNew.currentVeclocity.y > 0) {
			if(aObjectBottom == null) {
				return BoundsSide.Bottom;
			} else {
				if(!this.isMover && aObjectBottom.isMover ){
					return BoundsSide.Bottom;
				} else if(aObjectBottom.isPortal() || aObjectBottom.canPass()) {
					return BoundsSide.Bottom;
				} 
			}
		}
		
		
		// Same neighbour rules as the contact overload: an empty cell, or a portal or passable
		// cell with no jump power.
		if(isLeft && objVelocity.x >= 0 ) {
			if(aObjectLeft != null) {
				if(aObjectLeft.isPortal() || aObjectLeft.canPass()){
					if(aObjectLeft.jumpPower <= 0) {
						return BoundsSide.Left;
					}
				}
			} else {
				return BoundsSide.Left;
			}
		}
		if(isRight && objVelocity.x <= 0 ) {
			if(aObjectRight != null) {
				if(aObjectRight.isPortal() || aObjectRight.canPass()){
					if(aObjectRight.jumpPower <= 0) {
						return BoundsSide.Right;
					}
				}
			} else {
				return BoundsSide.Right;
			}
		}
		
		// None when no face rule matched.
		return BoundsSide.None;
	}
	
	#endregion
	
}
