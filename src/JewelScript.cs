/*
 * Controls one board jewel's sprite by its id, with a plain or selected look. It can also fly the
 * jewel along a Catmull-Rom curve from the second control point to the third over one second. At
 * the end of the flight it reports its id to the board controller set through setBoard and then
 * destroys itself. changeSprite stores the id that select later relies on.
 */
using UnityEngine;

public class JewelScript : MonoBehaviour {
    public int id;
	public Sprite jewel0;
	public Sprite jewel1;
	public Sprite jewel2;
	public Sprite jewel3;
	public Sprite jewel4;
	public Sprite jewel5;
	public Sprite jewel6;
	public Sprite jewel1s;
	public Sprite jewel2s;
	public Sprite jewel3s;
	public Sprite jewel4s;
	public Sprite jewel5s;
	public Sprite jewel6s;
	
	private bool isMovingToHUD;
	/// <summary>
	/// Holds the four curve points in order: the lead-in point, the start, the destination and the
	/// lead-out point.
	/// </summary>
	private Vector3[] catmullRomControlPoints = new Vector3[4];
	private float timer;
	private int m_col;
	
	/// <summary>
	/// Can stay null; the end of a flight then skips notifying the board.
	/// </summary>
	private BoardController m_boardController;	
	private int m_row;
	private SpriteRenderer m_renderer;
	
	/*===========
		GET&SET
	=============*/

    public int col {
        get { return m_col; }
        set { m_col = value; }
    }
	
    public int row {
        get { return m_row; }
        set { m_row = value;}
    }

	/*=========================
	 		VIRTUALS
	===========================*/
	
	void Awake () {
		// Runs in Awake, not Start, so the renderer is cached before changeSprite or select is
		// called on a freshly instantiated jewel.
		m_renderer = GetComponent<SpriteRenderer>();

		isMovingToHUD = false;
		timer = 0;
	}
	// Update is called once per frame
	void Update () {
		if (isMovingToHUD) {
			MoveToNextPositionInCatmullRom();
		}
	}
	
	/*=========================
	 		CATMULL-ROM
	===========================*/
	
	private void MoveToNextPositionInCatmullRom() {
		
		// The timer is the curve parameter t, so a flight always lasts about one second whatever
		// the distance.
		timer += Time.deltaTime;
		Vector3 position = new Vector3 ();
		float squared = timer * timer;
		float cubed = squared * timer;

		// The standard Catmull-Rom polynomial. At t = 0 it reduces to 0.5 * 2 * P1 = P1. At t = 1
		// the P0, P1 and P3 terms cancel, leaving 0.5 * 2 * P2 = P2.
		position.x = 0.5f *
		((2f * catmullRomControlPoints[1].x)
		 + (-catmullRomControlPoints[0].x + catmullRomControlPoints[2].x) * timer
		 + (2f * catmullRomControlPoints[0].x
		    - 5f * catmullRomControlPoints[1].x
		    + 4f * catmullRomControlPoints[2].x
		    - 1f * catmullRomControlPoints[3].x) * squared
		 + (-catmullRomControlPoints[0].x
		    + 3f * catmullRomControlPoints[1].x
		    - 3f * catmullRomControlPoints[2].x
		    + 1f * catmullRomControlPoints[3].x) * cubed);

		
		position.y = 0.5f *
		((2f * catmullRomControlPoints[1].y)
		 + (-catmullRomControlPoints[0].y + catmullRomControlPoints[2].y) * timer
		 + (2f * catmullRomControlPoints[0].y
		    - 5f * catmullRomControlPoints[1].y
		    + 4f * catmullRomControlPoints[2].y
		    - 1f * catmullRomControlPoints[3].y) * squared
		 + (-catmullRomControlPoints[0].y
		    + 3f * catmullRomControlPoints[1].y
		    - 3f * catmullRomControlPoints[2].y
		    + 1f * catmullRomControlPoints[3].y) * cubed);
		
		// Fixed z keeps the moving jewel in front of the board.
		position.z = -20;
		// Snap once timer passes 1, because frame steps rarely land exactly on t = 1.
		if (timer >= 1f) {
			isMovingToHUD =false;
			timer = 0;
			// The final position takes the destination's own z instead of the fixed -20 used in
			// flight.
			position = catmullRomControlPoints[2];

			if ( m_boardController ) {
				m_boardController.finishMove(id);
			}
			
			// Unity defers Destroy to the end of the frame, so the position assignment below still
			// runs on this frame.
			Destroy (gameObject);
		}
		
		// assign the final projected catmull-rom position
		gameObject.transform.position = position;
	}
	
	/// <summary>
	/// Resets the timer so the curve starts exactly at thisObjectPosition. The flight then advances
	/// once per Update.
	/// </summary>
	public void StartCatmullRomMovement(Vector3 controlPoint1, Vector3 thisObjectPosition, Vector3 destinationPos, Vector3 controlPoint4){
		catmullRomControlPoints[0] = controlPoint1;
		catmullRomControlPoints[1] = thisObjectPosition;
		catmullRomControlPoints[2] = destinationPos;
		catmullRomControlPoints[3] = controlPoint4;
		isMovingToHUD = true;
		timer = 0;
	}


	public void select(bool value){
			
			// id 0 has no selected sprite and keeps jewel0 either way. Ids outside 0 to 6 leave
			// the current sprite unchanged.
			if (value) {
			switch (id) {
					case 0:
						m_renderer.sprite = jewel0;
						break;
					case 1:
						m_renderer.sprite = jewel1s;
						break;
					case 2:
						m_renderer.sprite = jewel2s;
						break;
					case 3:
						m_renderer.sprite = jewel3s;
						break;
					case 4:
						m_renderer.sprite = jewel4s;
						break;
					case 5:
						m_renderer.sprite = jewel5s;
						break;
					case 6:
						m_renderer.sprite = jewel6s;
						break;
					default: break;
				}
				
			}
			else{
				switch(id){
					case 0:
						m_renderer.sprite = jewel0;
						break;
					case 1: 
						m_renderer.sprite = jewel1;
						break;
					case 2: 
						m_renderer.sprite = jewel2;
						break;
					case 3: 
						m_renderer.sprite = jewel3;
						break;
					case 4: 
						m_renderer.sprite = jewel4;
						break;
					case 5: 
						m_renderer.sprite = jewel5;
						break;
					case 6: 
						m_renderer.sprite = jewel6;
						break;
					default: break;
				}
			}
	}
	
	/// <summary>
	/// Sets id before the sprite so that later select calls and the finishMove report use the new
	/// jewel type.
	/// </summary>
	public void changeSprite(int jewel){
		
		id = jewel;
		
		switch(jewel){
		case 0:
			m_renderer.sprite = jewel0;
			break;
		case 1: 
			m_renderer.sprite = jewel1;
			break;
		case 2: 
			m_renderer.sprite = jewel2;
			break;
		case 3: 
			m_renderer.sprite = jewel3;
			break;
		case 4: 
			m_renderer.sprite = jewel4;
			break;
		case 5: 
			m_renderer.sprite = jewel5;
			break;
		case 6: 
			m_renderer.sprite = jewel6;
			break;
		default: break;
		}
	}

    internal void setBoard(BoardController boardController)
    {
        m_boardController = boardController;
    }
}
