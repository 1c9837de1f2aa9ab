/*
 * Holds one hex tile's pathfinding data (position, ID, parent, F/G/H scores, cost and neighbor
 * list) and drives that tile's look and gameplay state. The player's tile calls TriaMoveablesIn
 * and TriaMoveablesOut to highlight or clear nearby tiles. A click goes through OnMouseUpAsButton
 * to a fake target, diamond deletion, the non-blocking power or MoveTo, each reporting to the
 * GameManager through TurnAction. Blocking toggles walkable, shifts neighbor costs by 0.01,
 * records the tile in manager lists and plays the Flip then FlipB rotation, while the Undo and
 * Self methods step those changes back or forward. Start must run before any method that uses
 * hextileSpr, WParent, SwipeNeigbrs or neighborCount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// ExecuteInEditMode makes Unity run Start in the editor as well, so the child tiles and neighbor
/// list it reads must already exist there.
/// </summary>
[ExecuteInEditMode]
public class WaypointNode : MonoBehaviour
{
	
	
	
	/// <summary>
	/// Overwritten in Start with the first child's world position; neighbor angles and gizmos use
	/// it.
	/// </summary>
	public Vector3 position;
	public int ID;
	public WaypointNode parent = null;
	public float F = 0, H = 0, G = 0;
	/// <summary>
	/// Raised by 0.01 for each blocked or diamond-cleared neighbor and lowered by the same amount
	/// on unblock or undo; for example, two blocked neighbors give 0.02.
	/// </summary>
	public float cost = 0;
	
	/// <summary>
	/// Start caches its Count in neighborCount, so the loops here ignore entries added afterwards.
	/// </summary>
	public List<WaypointNode> neighbors = null;
	
	public bool isActive=false;
	
	/// <summary>
	/// Occupied flag: moves, blocks and switches all refuse a tile that has it set.
	/// </summary>
	public bool onEnem=false;
	public bool walkable = true;
	public bool onAI=false;
	public bool doubl=false;
	public bool nonBlock=false;
	public bool diaHex=false;
	
	public bool selfUnblocker=false;
	
	/// <summary>
	/// A portal treats swchNode as one more neighbor when highlighting, and MoveTo does not switch
	/// it.
	/// </summary>
	public bool tpPortal=false;
	
	public bool unblocking=false;
	
	public bool SemiWalkable=false;
	
	
	
	public GameManager manager;
	
	public Transform hextile;
	
	/// <summary>
	/// For a non-portal tile, moving onto this tile toggles the block state of swchNode.
	/// </summary>
	public WaypointNode swchNode;
	/// <summary>
	/// Countdown in turns: the non-block power starts it at 3 and a self-unblocker block starts it
	/// at 4.
	/// </summary>
	public int sUnCount=0;
	public bool undon=false;
	/// <summary>
	/// Six direction slots, each holding an index into neighbors, or -1 when no walkable neighbor
	/// lies that way.
	/// </summary>
	public int[] SwipeNeigbrs;

	/// <summary>
	/// True while a block toggle comes from a switch: it lengthens the Flip delay and skips
	/// EnemCheckin, and FlipB clears it.
	/// </summary>
	private bool switched = false;
	private bool nearHex=false;
	/// <summary>
	/// Marks a second AI standing here, so the next OutAIColor only clears this flag and keeps the
	/// tile occupied.
	/// </summary>
	private bool secondAI=false;
	/// <summary>
	/// Set by MoveTo so that the next TriaNextMovesOut leaves the chosen tile's colour alone once.
	/// </summary>
	private bool selected=false;
	private bool playerSw=false;
	
	private float neighborAngle=0;
	private float delay;
	
	/// <summary>
	/// Set by a switch flip and consumed by ColorT, which then fades in grey instead of the light
	/// colour.
	/// </summary>
	private bool swBlocking=false;
	private SpriteRenderer ddSign;
	private int neighborCount;
	
    private WaypointPathfinder WParent;
    private SpriteRenderer hextileSpr;
    private SpriteRenderer sUnCounterSpr;
    private Color32 currentColour;
    private Color32 targetColour;
    private Transform baseTile;
     
    
    
    public WaypointNode()
    {
    }
    
    /// <summary>
    /// Fills only the pathfinding fields; the sprite references and neighborCount stay unset by
    /// this path.
    /// </summary>
    public WaypointNode(Vector3 p, int id, WaypointNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0)
    {
        position = p;
        ID = id;
		parent = wpParent;
        neighbors = n;
        F = f;
        G = g;
        H = h;
        
        
    }
    void Start()
    {
		// Child 0 is the visible tile; when selfUnblocker is set, that tile's own first child must
		// hold the counter sprite.
		hextile = this.gameObject.transform.GetChild(0);
		hextileSpr = hextile.GetComponent<SpriteRenderer>();
		WParent = WaypointPathfinder.Instance;
		position = hextile.transform.position;
		SwipeNeigbrs = new int[6];
		if (selfUnblocker==true) {
			sUnCounterSpr = hextile.GetChild(0).GetComponent<SpriteRenderer>();
		}
		neighborCount = neighbors.Count;
		
		
    }
    
    
    public void DiaSetup(){
		diaHex=true;
		onEnem=false;
    }
    
    /// <summary>
    /// These four helpers shift cost by 0.01 for a single blocked tile and by 0.02 for the double
    /// variant.
    /// </summary>
    public void CostUp(){
		cost=cost+0.01f;
    }
    
    public void CostDown(){
		cost=cost-0.01f;
    }
    
    public void CostDUp(){
		cost=cost+0.02f;
    }
    
    public void CostDDown(){
		cost=cost-0.02f;
    }
    public void OnEnColor(){
		onEnem=true;
		hextileSpr.sprite = WParent.nodeSprts[1];
		hextileSpr.color = new Color32(251, 252, 252, 255);
		selected=false;
		
    }
    
    public void OnAIColor(){
		// Stopping both fades by name keeps a running fade from overwriting the occupied colour.
		StopCoroutine("ColorT");
		StopCoroutine("ColorNT");
		if(onAI){secondAI=true;}
		onAI=true;
		onEnem=true;
		hextileSpr.color = new Color32(251, 252, 252, 255);
		if(nonBlock){
			hextileSpr.sprite = WParent.nodeSprts[1];
		}else{
			hextileSpr.sprite = WParent.nodeSprts[1];
		}
		
		// Because onEnem is already true, TriaNextMovesOut here only clears nearHex and does not
		// recolour.
		if(nearHex){TriaNextMovesOut(false);}

    }
    
    /// <summary>
    /// The first leave of two stacked AIs just drops secondAI; only the last leave frees the tile.
    /// </summary>
    public void OutAIColor(){
		if(secondAI){secondAI=false;}
		else{
			onAI=false;
			onEnem=false;
			if(nonBlock==false && walkable == true){
			hextileSpr.color = new Color32(231, 232, 232, 255);
			}
			if(nearHex){
			if(nonBlock){
				hextileSpr.sprite = WParent.nodeSprts[1];
				}
			else{
			hextileSpr.color = new Color32(224,225, 225, 255);
			hextileSpr.sprite = WParent.nodeSprts[1];
				}
			}
		}
		

	
	}
	
	


	
	
	
	/// <summary>
	/// Before Start has run, SwipeNeigbrs is still null and this loop throws.
	/// </summary>
	public void TriaMoveablesIn(bool smooth){
		
		for(int i=SwipeNeigbrs.Length;i-->0;){
			SwipeNeigbrs[i]=-1;
		}
		
		for(int i=0;i<neighborCount;i++){
			// Occupied and semi-walkable neighbors are neither highlighted nor given a direction
			// slot; blocked ones get nearHex but keep their colour.
			if(neighbors[i].onEnem==false && neighbors[i].SemiWalkable==false){
			neighbors[i].TriaNextMoves(smooth);
			
				if(neighbors[i].walkable==true){

				// Atan2(dx, dy) measures clockwise from straight up. A neighbor at dx 0.866, dy
				// 0.5 gives 60°, so it goes to slot 1 (upper right). One straight below gives
				// ±180°, slot 3.
				neighborAngle=Mathf.Atan2(neighbors[i].position.x-position.x, neighbors[i].position.y-position.y)*Mathf.Rad2Deg;
				if(neighborAngle > -30 && neighborAngle < 30){SwipeNeigbrs[0]=i;}
				else if(neighborAngle > 30 && neighborAngle < 90){SwipeNeigbrs[1]=i;}
				else if(neighborAngle < -30 && neighborAngle > -90){SwipeNeigbrs[2]=i;}
				else if(neighborAngle > 150 || neighborAngle < -150){SwipeNeigbrs[3]=i;}
				else if(neighborAngle > -150 && neighborAngle < -90){SwipeNeigbrs[4]=i;}
				else if(neighborAngle > 90 && neighborAngle < 150){SwipeNeigbrs[5]=i;}

				}

			}
		}
		
		
		
		
		
		if(tpPortal==true){
			if(swchNode.onEnem == false && swchNode.SemiWalkable==false){
			swchNode.TriaNextMoves(smooth);
			}
		}

		// Runs after every neighbor has been flagged, so clicks are allowed only once highlighting
		// is set up.
		manager.CanClickCont();
		
	}

	
	/// <summary>
	/// nearHex is set even on blocked tiles, so a later unblock in BlockSingleNode can highlight
	/// them again.
	/// </summary>
	public void TriaNextMoves(bool smooth){
		nearHex=true;

		if(walkable){
			
			StopCoroutine("ColorNT");
			if(smooth){
			StartCoroutine("ColorT");
			}else{
			// Non-block and unblocking tiles keep their light colour and only change sprite.
			if(nonBlock==false && unblocking==false){
				hextileSpr.color = new Color32(224,225, 225, 255);
				}
				hextileSpr.sprite = WParent.nodeSprts[0];
			}
			
		}
	}
	
	public void TriaMoveablesOut(bool smooth){
		
		// Clears every neighbor, occupied ones included, so no neighbor keeps a stale nearHex.
		for(int i=0;i<neighborCount;i++){
			neighbors[i].TriaNextMovesOut(smooth);
			
		}
		if(tpPortal){
			swchNode.TriaNextMovesOut(smooth);
		}
		
	}
	

	public void TriaNextMovesOut(bool smooth){
		nearHex=false;

		if(walkable==true && onEnem ==false){
			// A selected tile keeps its look for one call and loses the flag instead.
			if(selected==false){
			StopCoroutine("ColorT");
			if(smooth){
			StartCoroutine("ColorNT");
			}else{
				if(nonBlock==false){
					hextileSpr.color = new Color32(231,232, 232, 255);
				}else{
					hextileSpr.color = new Color32(251,252, 252, 255);
				}
				hextileSpr.sprite = WParent.nodeSprts[1];
			}
			}else{selected=false;}
		}
	}
	
	public void OutEnColor(){
	
		// While the manager's undo-enemy mode is on and this tile is marked, onEnem stays set and
		// undon is cleared 0.1 s later; CancelInvoke restarts that timer on repeated calls.
		if(manager.undOnE && undon){
		CancelInvoke();
		Invoke("UndoM", 0.1f);
		manager.UndonF();
		}else{
		onEnem=false;
		}
		
		
		
    }
    
    public void OutEnDDColor(){
		
		
		if(nonBlock==true){
			hextileSpr.color = new Color32(251, 252, 252, 255);
		}else{
			hextileSpr.color = new Color32(231, 232, 232, 255);
		}
		
    }
    
    /// <summary>
    /// Toggles the double flag; ddSign exists only after a double move, so without one only the
    /// flag changes.
    /// </summary>
    public void OutOnDD(){
		doubl=!doubl;
		if(ddSign != null){
			if(doubl == false){
				if(nonBlock){
					ddSign.color=new Color32(230, 230, 230, 255);
				}else{
				ddSign.color=new Color32(218, 218, 218, 255);
				}
			}else{
			ddSign.color=new Color32(181, 181, 181, 255);
			}
		}
    }
    
	
	public void OutFakeColor(){
		
		onEnem=false;
		if(nonBlock==false){
			hextileSpr.color = new Color32(231, 232, 232, 255);
		
		}
		
		
	}
	
	
	private void UndoM(){
		undon=false;
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Order of priority: fake-target placement, then diamond deletion, then the non-block power,
	/// then an ordinary move. Any refused click shakes the camera.
	/// </summary>
	void OnMouseUpAsButton () {
		
		
		if(walkable){
			if(manager.canClick){
				
				if(manager.canFake){
					if(onEnem == false){
						OnEnColor();
						manager.FakeTar(this);
					}else{manager.CamShake();}
				}else if(manager.delSq && diaHex){
					DeleteDia();
				}else if(manager.NonBlocker && !selfUnblocker && sUnCount<1 && !diaHex && !doubl){
					if(!nonBlock){
						// SelfUnlock counts this down: at 2 the counter shrinks, at 1 nonBlock
						// ends, and at 0 the colours return and TurnAction(18) fires.
						sUnCount=3;
						unblocking=true;
						nonBlock=true;
						hextileSpr.color = new Color32(251, 252, 252, 255);
						// Child 1 is the base tile, looked up lazily here and in the other methods
						// that need it.
						if(baseTile==null){baseTile=gameObject.transform.GetChild(1);}
						baseTile.gameObject.GetComponent<SpriteRenderer>().color = new Color32(251, 252, 252, 255);
						
						GameObject counter = Instantiate(WParent.nonCounter, hextile.transform.position,Quaternion.identity);
						sUnCounterSpr=counter.GetComponent<SpriteRenderer>();

						manager.nodesSelfUnlcked.Add(this);
						manager.TurnAction(17);
					}
					
				}else{
				
					if(onEnem == false && nearHex == true && walkable == true && SemiWalkable==false){
						MoveTo();
					}else{
						manager.CamShake();
					}
					
				}
			
			}
			
		}else{manager.CamShake();}
		
		
		
	}
	

	
	
	
	public void MoveTo(){

	  // Repeats the click checks, so a direct call from elsewhere cannot move onto an invalid
	  // tile.
	  if(onEnem == false && nearHex == true && walkable == true && SemiWalkable==false){

				selected=true;

				
				if(doubl==true){

				// GetComponentsInChildren also returns the tile's own renderer at index 0, so
				// index 1 is the first child sign.
				ddSign = hextile.GetComponentsInChildren<SpriteRenderer>()[1];

				manager.DoubleMPwr();

				}
				
				
				
				manager.TurnAction(0);
				// The first move of a double move leaves one entry for undo: this node when it is a
				// double node, which the arrival uses up, or none for the power.
				if(manager.secDouble){
					manager.nodesFakedDone.Add(doubl ? this : null);
				}
				
				manager.EnemMove(hextile.transform);

				// switched is set on this tile only so that the turn can be reported as a switch
				// (TurnAction 13) right after.
				if(swchNode!=null){
					if(swchNode.nonBlock==false && swchNode.onEnem == false && tpPortal==false){
						switched=true;
						swchNode.SwitchNode();
					}
				
				}
				
				if(switched){
					switched=false;
					manager.TurnAction(13);
				}



		}
	
	}
	
	
	public void SwitchToNode(){
		swchNode.SwitchAINode();
	}
	
	public void SwitchAINode(){
		// A selected tile is skipped; playerSw makes its Flip start after 0.1 s instead of 0.6 s.
		if(!nonBlock && !onEnem && !selected){
		manager.TurnAction(13);
		switched=true;
		playerSw=true;
		BlockSingleNode();
		}
		
	}
	
	public void SwitchNode(){
		
		if(!nonBlock && !onEnem){
		switched=true;
		BlockSingleNode();
		}
	}
	
	/// <summary>
	/// Clearing switched makes this a plain block: short delay, and the enemy check runs.
	/// </summary>
	public void NodeBlocker(){
		switched=false;
		BlockSingleNode();
		
	}
	
	private void BlockSingleNode(){
		
		// Occupied tiles are never toggled. Each call flips walkable, cancels any running fade or
		// flip and starts a fresh Flip.
		if(onEnem == false){
		
			if(walkable){
				// A blocked self-unblocker starts a four-turn countdown in SelfUnlock.
				if(selfUnblocker){sUnCount=4;
					manager.nodesSelfUnlcked.Add(this);
				}
				walkable=false;
				if(baseTile==null){baseTile=gameObject.transform.GetChild(1);}
				baseTile.gameObject.SetActive(false);
				StopAllCoroutines();
				StartCoroutine("Flip");
				manager.nodesBlckd.Add(this);
			
				for(int i =0;i<neighborCount;i++){
				neighbors[i].CostUp();
				}
				if(!switched){
				manager.EnemCheckin();
				}
			}else{
			walkable=true;
			StopAllCoroutines();
			StartCoroutine("Flip");
				// Self-unblockers are not recorded on unblock, since SelfUnlock already reports
				// TurnAction 14 for them.
				if(!selfUnblocker){
				manager.nodesBlckd.Add(this);
				}
			
			for(int i =0;i<neighborCount;i++){
			neighbors[i].CostDown();
			}
			
			// Restores the highlight at once if the freed tile sits next to the player.
			if(nearHex == true && walkable == true && onEnem == false && SemiWalkable==false){
				TriaNextMoves(false);
			}
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Self-unblocker trace from 4: the first call reaches 3 and matches nothing, then 2 and 1
	/// shrink the counter, and 0 reports TurnAction 14 and unblocks through NodeBlocker.
	/// </summary>
	public void SelfUnlock(){
		sUnCount=sUnCount-1;
		
		if(unblocking){
		
		if(sUnCount == 2){
		
			sUnCounterSpr.size=new Vector2(5f,2.6f);
		
		}else if(sUnCount == 1){
		
			sUnCounterSpr.size=new Vector2(2.5f,2.6f);
			nonBlock=false;
		}else if(sUnCount == 0){
			if(onEnem == false){
			hextileSpr.color = new Color32(231, 232, 232, 255);
			}
			Destroy(sUnCounterSpr.gameObject);
			baseTile.gameObject.GetComponent<SpriteRenderer>().color = new Color32(231, 232, 232, 255);
			unblocking=false;
			manager.TurnAction(18);
		}
		
		}else{
		
		if(sUnCount == 2){
		
			sUnCounterSpr.size=new Vector2(1.7f,1.3f);
		
		}else if(sUnCount == 1){
		
			sUnCounterSpr.size=new Vector2(1.3f,1.3f);
		
		
		}else if(sUnCount == 0){
		
			sUnCounterSpr.size=new Vector2(2.2f,1.3f);
			manager.TurnAction(14);
			NodeBlocker();
			
		}
		
		}
		
	}
	
	/// <summary>
	/// Steps the countdown back by one. In power mode, 1 rebuilds the counter destroyed at 0, and 4
	/// means the activation itself is undone, so the count wraps to 0. Otherwise 1 re-blocks the
	/// tile without animation.
	/// </summary>
	public void SelfUndo(){
		sUnCount=sUnCount+1;
		
		if(unblocking){
		
		if(sUnCount == 2){
		
			nonBlock=true;
			sUnCounterSpr.size=new Vector2(5f,2.6f);
		
		}else if(sUnCount == 1){
		
		hextileSpr.color = new Color32(251, 252, 252, 255);
		baseTile.gameObject.GetComponent<SpriteRenderer>().color = new Color32(251, 252, 252, 255);
		GameObject counter = Instantiate(WParent.nonCounter, hextile.transform.position,Quaternion.identity);
		sUnCounterSpr=counter.GetComponent<SpriteRenderer>();
		sUnCounterSpr.size=new Vector2(2.5f,2.6f);
		}else if(sUnCount == 3){
			sUnCounterSpr.size=new Vector2(7.6f,2.6f);
		}else if(sUnCount == 4){
			sUnCount=0;
			Destroy(sUnCounterSpr.gameObject);
			nonBlock=false;
			unblocking=false;
			hextileSpr.color = new Color32(231, 232, 232, 255);
			baseTile.gameObject.GetComponent<SpriteRenderer>().color = new Color32(231, 232, 232, 255);
			
		
		}
		
		}else{
		
		if(sUnCount == 2){
		
			sUnCounterSpr.size=new Vector2(1.7f,1.3f);
		
		}else if(sUnCount == 1){
		
			sUnCounterSpr.size=new Vector2(1.3f,1.3f);
			walkable=false;
			hextileSpr.color = new Color32(105,105,105,255);
			if(baseTile==null){baseTile=gameObject.transform.GetChild(1);}
			baseTile.gameObject.SetActive(false);
		
		}else if(sUnCount == 3){
		
			sUnCounterSpr.size=new Vector2(2.2f,1.3f);
			
		}else if(sUnCount == 4){
		
		sUnCount=0;

		}
		
		}
		
	}
	
	/// <summary>
	/// Drops the double mark, shrinks the marker and makes this tile 0.02 dearer before the enemy
	/// check.
	/// </summary>
	private void BlockDoubleNode(){
	doubl=false;
	StartCoroutine("DoubleScale");
	
	CostDUp();
	manager.nodesBlckd.Add(this);
	manager.EnemCheckin();

	}
	
	IEnumerator DoubleScale(){
	
		Transform dt = this.gameObject.transform.GetChild(1);
		WParent.FlipS();
		
		// Falls from 1.1 at 4 per second, about 0.28 s, and then snaps to zero to cover the
		// overshoot.
		float t = 1.1f;
		while(t > 0){
		t -= Time.deltaTime * 4f;
		
		dt.gameObject.transform.localScale=new Vector3(t,t,0);
		yield return null;
		}
		dt.gameObject.transform.localScale=Vector3.zero;
	}

	
	IEnumerator Flip () {
	
	// Switch flips hold nonBlock on until FlipB ends; a switch not made by the player waits 0.6 s
	// before turning.
	if(switched){
		if(!playerSw){
		nonBlock=true;
		swBlocking=true;
		delay=0.6f;
		}else{
		nonBlock=true;
		swBlocking=true;
		delay=0.1f;
		playerSw=false;
		}
	}else{
	delay=0.1f;
	}
	
	yield return new WaitForSeconds(delay);
	if(switched){manager.SwSound();}
	WParent.FlipS();
		
	
		float t = 0f;
		
		// Turns the tile to edge-on (90° on X) at 600°/s, about 0.15 s, so the colour and sprite
		// swap below happens out of sight.
		while (t < 90f) {
		
		t += Time.deltaTime * 600f;

		hextile.transform.localRotation = Quaternion.Euler(t , 0.0f, -90.0f);

		yield return null;
		
		}
		if(walkable){
			hextileSpr.color = new Color32(231, 232, 232, 255);
			if(ddSign != null){
				if(doubl == false){
				ddSign.color=new Color32(181, 181, 181, 255);
				}else{
				ddSign.color=new Color32(205, 205, 205, 255);
				}
			}
			if(nearHex == false){
				hextileSpr.sprite = WParent.nodeSprts[1];
			}
			
		}else if(walkable==false){
			hextileSpr.color = new Color32(105,105,105,255);
			
			if(ddSign != null){
				if(doubl == false){
				ddSign.color=new Color32(135, 135, 135, 255);
				}else{
				ddSign.color=new Color32(181, 181, 181, 255);
				}
			}
			hextileSpr.sprite = WParent.nodeSprts[1];
		}
	
	// FlipB must follow, or the tile stays edge-on.
	StartCoroutine("FlipB");
	}
	
	IEnumerator FlipB () {
		
		
		
	float t = 90f;
		
		// The loop can overshoot below zero, so the rotation is set to exactly zero afterwards.
		while (t > 0f) {
		
		t -= Time.deltaTime * 600f;
		

		
		hextile.transform.localRotation = Quaternion.Euler(t , 0.0f, -90.0f);
		
		yield return null;
		
		}
		hextile.transform.localRotation = Quaternion.Euler(0.0f , 0.0f, -90.0f);
		if(switched){
		switched=false;
		
		nonBlock=false;
		
		}
		// The base tile returns only for a walkable tile; blocking hid it.
		if(baseTile==null){baseTile=this.gameObject.transform.GetChild(1);}
		if(walkable){
			baseTile.gameObject.SetActive(true);
		}
	}
	
	
	
	
	
	IEnumerator ColorT(){
		
		
		yield return new WaitForSeconds(0.05f);
		
		// After the 0.05 s wait the fade runs only if the tile is still near, so a quick out call
		// can cancel it.
		if(nearHex){
		hextileSpr.color = new Color32(224,225, 225, 0);
		hextileSpr.sprite = WParent.nodeSprts[0];
		if(nonBlock || unblocking){
			if(swBlocking){
				swBlocking=false;
				currentColour=new Color32(224,225, 225,0);
				targetColour=new Color32(224,225, 225, 255);
			}else{
				currentColour=new Color32(251,252, 252,0);
				targetColour=new Color32(251,252, 252, 255);
			}
		}else{
			currentColour=new Color32(224,225, 225,0);
			targetColour=new Color32(224,225, 225, 255);
		}
		
		
		
		float t = 0f;
		while (t < 1f) {
		
		// Rate 4 gives a fade of about 0.25 s; the final assignment removes any overshoot.
		t += Time.deltaTime * 4f;

		
		hextileSpr.color = Color.Lerp(currentColour, targetColour, t);
			
		yield return null;
		}
		hextileSpr.color = targetColour;
		}
	}
	
	IEnumerator ColorNT(){
		
		yield return new WaitForSeconds(0.05f);
		
		// Mirror of ColorT: fades alpha out, then sets the resting sprite and opaque colour.
		if(nearHex==false){
		if(nonBlock || unblocking){
			currentColour=new Color32(251,252, 252, 255);
			targetColour=new Color32(251,252, 252, 0);
		}else{
			currentColour=new Color32(224,225, 225,255);
			targetColour=new Color32(224,225, 225, 0);
		}
		
		float t = 0f;
		
		while (t < 1f) {
		
		t += Time.deltaTime * 4f;

		hextileSpr.color = Color.Lerp(currentColour, targetColour, t);
			
		yield return null;
		}
		
		hextileSpr.color = targetColour;
		hextileSpr.sprite = WParent.nodeSprts[1];
		if(nonBlock){
			hextileSpr.color = new Color32(251, 252, 252, 255);
		}else{
			hextileSpr.color = new Color32(231, 232, 232, 255);
		}
		
		}
	}
	
	

	public void NodeBlockPass(){
		manager.TurnAction(15);
		manager.EnemCheckin();

	}

	/// <summary>
	/// Toggles walkable and neighbor costs like BlockSingleNode, but with no animation, list entry
	/// or enemy check.
	/// </summary>
	public void UndoNode(){

		if(walkable){
			walkable=false;
			hextileSpr.color = new Color32(105,105,105,255);
			hextileSpr.sprite = WParent.nodeSprts[1];

			for(int i =0;i<neighborCount;i++){
			neighbors[i].CostUp();
			}
			if(baseTile==null){baseTile=gameObject.transform.GetChild(1);}
			baseTile.gameObject.SetActive(false);
		}else{
			walkable=true;

			if(onEnem){
			hextileSpr.color = new Color32(251, 252, 252, 255);
			}else{
			hextileSpr.color = new Color32(231, 232, 232, 255);
			}
			if(ddSign != null){
				if(doubl){
				ddSign.color=new Color32(181, 181, 181, 255);
				}else{
				ddSign.color=new Color32(205, 205, 205, 255);
				}
			}
			
			for(int i =0;i<neighborCount;i++){
			neighbors[i].CostDown();
			}
			if(baseTile==null){baseTile=this.gameObject.transform.GetChild(1);}
			baseTile.gameObject.SetActive(true);
		}
	}
	
	private void DeleteDia(){
		// The diamond is the tile's first child; it is hidden and passed to manager.dias, not
		// destroyed.
		GameObject dia = hextile.GetChild(0).gameObject;
		dia.SetActive(false);
		diaHex=false;
		for(int i =0;i<neighborCount;i++){
		neighbors[i].CostUp();
		}
		manager.dias.Add(dia);
		manager.TurnAction(8);
	}
	
	/// <summary>
	/// Reverses the flags and neighbor costs set by DeleteDia.
	/// </summary>
	public void UndoDelete(){

	
			onEnem=false;
			diaHex=true;
			hextileSpr.color = new Color32(251, 252, 252, 255);
			
			for(int i =0;i<neighborCount;i++){
			neighbors[i].CostDown();
			}
	
		
	}

	/// <summary>
	/// Reverses BlockDoubleNode: restores the double flag, the marker scale and the 0.02 of cost.
	/// </summary>
	public void UndoDouble () {
	
	doubl=true;
	
	this.gameObject.transform.GetChild(1).gameObject.transform.localScale=new Vector3(1,1,1);
	CostDDown();
		
	}
	
	public void WalkableIn(){
	walkable=true;
	}
	
	
	
	void OnDrawGizmosSelected()
    {
        Gizmos.color = isActive? Color.green : Color.gray;
        Gizmos.DrawCube(position, new Vector3(0.4f, 0.4f, 0.4f));

        // Null entries in neighbors are skipped; yellow lines mean the node is active.
        foreach (WaypointNode wp in neighbors)
        { 
            if (wp != null)
            {
                // Draw a line between node and connection to show our connections;
                Gizmos.color = isActive? Color.yellow : Color.black;
                Gizmos.DrawLine(position, wp.position);
            }
        }
    }
    
	
	
}
