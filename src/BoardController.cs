using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Runs a match-three grid whose tiles are fixed GameObjects. Swaps, clears and refills only change
/// each tile's id through changeSprite, while `positions` keeps the world spot of every slot.
/// </summary>
public class BoardController : MonoBehaviour {
	
	/// <summary>
	/// Seconds that Update waits after a clear before tiles fall and refill. It is longer than the
	/// 0.5 s fade, so completeDissapear has already set the cleared ids to 0 when moveDown runs.
	/// </summary>
	private const float TIME_DOWN = 1.0f;
	
	private JewelScript firstSelect;
	private JewelScript secondSelect;
	
	private BattleScript m_battle;
	
	public static int ROWS = 7;
	public static int COLS = 6;
	public static int TOP_SCORE = 6; //if [jewel] >= TOP_SCORE, special effect
	
	public static float MOVE = 1.0f;
	
	/// <summary>
	/// Indexed [column, row] as [x, y]. Each JewelScript stores the first index in `row` and the
	/// second in `col`, so lookups are written board[js.row, js.col].
	/// </summary>
	public JewelScript [,] board;
	private Vector3[,] positions;
	
	public GameObject jewel;
	
	/// <summary>
	/// Cleared while a swap or a match cascade is in progress. checkMouse ignores jewel clicks
	/// until it is set again.
	/// </summary>
	public bool canClick = true;
	
	private bool m_downTiles = false;
	private float m_downTime = 0.0f;
	
	/// <summary>
	/// One counter per jewel id, stored at index id-1. It drives the size of the matching hud
	/// object and resets when it reaches TOP_SCORE.
	/// </summary>
	private int [] m_actualScore;
	public AudioClip swapaudio;
	public AudioClip comboaudio;
	
	public Camera cam;
	
	/// <summary>
	/// Jewel pressed on mouse-down. checkMouse compares it with the jewel under mouse-up to tell a
	/// drag from a click on the same tile.
	/// </summary>
	private JewelScript m_lastJewel;
	
	public GameObject [] hudObjects;
	
	public GameObject sparks;
	
	
	// Use this for initialization
	void Start () {
		
		board = new JewelScript[COLS,ROWS];
		
		positions = new Vector3[COLS,ROWS];
		
		m_actualScore = new int[6]; //6 is the number of "jewels"
		
		for(int a=0; a<m_actualScore.Length; a++)
		{
			m_actualScore[a]=0;
			// HUD counters start at zero scale and grow as tiles of their id are cleared.
			hudObjects[a].transform.localScale = new Vector3(0,0,0);
		}
		
		for (int i = 0; i < COLS; ++i){
			for (int j = 0; j < ROWS; ++j){
				
				GameObject jewelObj = (GameObject) GameObject.Instantiate(jewel);
				
				jewelObj.transform.parent = transform;
				// Column i goes along x, offset by one unit, and row j goes along y. Neighbouring
				// slots are therefore MOVE = 1 unit apart, which the swap tweens rely on.
				jewelObj.transform.localPosition = new Vector3(i+1,j,0);
				board[i,j] = jewelObj.GetComponent<JewelScript>();
				
				// Random.Range with int arguments excludes the upper bound, so ids are 1 to 6. Id
				// 0 means an empty slot.
				int value = UnityEngine.Random.Range(1,7);
				board[i,j].changeSprite(value);
            	board[i,j].col = j;
            	board[i,j].row = i;
            	board[i,j].name = j +","+ i;
			
				positions[i,j] = new Vector3(board[i,j].gameObject.transform.position.x, 
					         				 board[i,j].gameObject.transform.position.y,
					         				 board[i,j].gameObject.transform.position.z);
			
			
			}
		}
		
		
		// The whole board is rerolled until checkBoard finds no run of three, so play starts
		// without ready-made matches.
		while(checkBoard())
		{
			randomizeBoard();
		}
		
		m_battle = GameObject.Find("Battleplace").GetComponent<BattleScript>();
		
	}
	
	private void randomizeBoard()
	{
		for (int i = 0; i < COLS; ++i){
			for (int j = 0; j < ROWS; ++j){
				
				int value = UnityEngine.Random.Range(1,7);
				board[i,j].changeSprite(value);
			}
		}
	}
	
	/// <summary>
	/// Scans every column, then every row, counting consecutive equal ids. It returns true at the
	/// first run of length 3 or more.
	/// </summary>
	private bool checkBoard()
	{
		int pre = board[0,0].id;
		int count_equal = 0;
		
		for (int i = 0; i < COLS; ++i){
			count_equal = 0;
			for (int j = 0; j < ROWS; ++j){
				if(pre == board[i,j].id)
					{
					count_equal++;
					if(count_equal >= 3)
						return true;
					}
				else
				{
					count_equal = 1;
					pre = board[i,j].id;
				}
			}
		}
		
		pre = board[0,0].id;
		count_equal = 0;
		for (int i = 0; i < ROWS; ++i){
			count_equal = 0;
			for (int j = 0; j < COLS; ++j){
				if(pre == board[j,i].id)
					{
					count_equal++;
					if(count_equal >= 3)
						return true;
					}
				else
				{
					count_equal = 1;
					pre = board[j,i].id;
				}
			}
		}
		
		
		return false;
		
	}
	
	public void selectJewel(int col, int row)
	{
		canClick = false;
		
		// The first pick is only highlighted. Clicks stay enabled so a second jewel can be chosen.
		if(  firstSelect == null ) {
			
			firstSelect = board[row,col];
			firstSelect.select(true);
			canClick = true;
		
		}
		
		else{
			
			secondSelect = board[row,col];
			
			int dir = 0; //1=up, 2=down, 3=right, 4=left
			
			// Same first index means the same column in x. A second index one higher or lower is
			// then a vertical neighbour (1 up, 2 down), and the same test on the first index gives
			// 3 right and 4 left.
			if(firstSelect.row == secondSelect.row)
			{
				if(firstSelect.col+1 == secondSelect.col)
					dir = 1;
				
				if(firstSelect.col-1 == secondSelect.col)
					dir = 2;
			}
			
			if(firstSelect.col == secondSelect.col)
			{
				if(firstSelect.row+1 == secondSelect.row)
					dir = 3;
				
				if(firstSelect.row-1 == secondSelect.row)
					dir = 4;
			}
			
			// Non-adjacent picks, including the same tile twice, cancel the selection without a
			// swap.
			if(dir == 0)
			{
				firstSelect = null;
				secondSelect = null;
				deselectBoard();
				canClick = true;
			}
			
			else
			{
				audio.PlayOneShot(swapaudio);
				
				if(dir == 2){
					
					iTween.MoveTo(firstSelect.gameObject, iTween.Hash("y", firstSelect.gameObject.transform.position.y - MOVE, "time", 0.5f));
					// Only the second tween calls back endSwap, so the swap is settled once, after
					// both 0.5 s moves.
					iTween.MoveTo(secondSelect.gameObject, iTween.Hash("y", secondSelect.gameObject.transform.position.y + MOVE, "time", 0.5f,
																	   "oncompletetarget", gameObject, "oncomplete", "endSwap"));
				}
				
				else if(dir == 1){
					
					iTween.MoveTo(firstSelect.gameObject, iTween.Hash("y", firstSelect.gameObject.transform.position.y + MOVE, "time", 0.5f));
					iTween.MoveTo(secondSelect.gameObject, iTween.Hash("y", secondSelect.gameObject.transform.position.y - MOVE, "time", 0.5f,
																	   "oncompletetarget", gameObject, "oncomplete", "endSwap"));
				
				
				}
				
				else if(dir == 3){
					
					iTween.MoveTo(firstSelect.gameObject, iTween.Hash("x", firstSelect.gameObject.transform.position.x + MOVE, "time", 0.5f));
					iTween.MoveTo(secondSelect.gameObject, iTween.Hash("x", secondSelect.gameObject.transform.position.x - MOVE, "time", 0.5f,
																	   "oncompletetarget", gameObject, "oncomplete", "endSwap"));
				
				
				}
				
				else if(dir == 4){
					
					iTween.MoveTo(firstSelect.gameObject, iTween.Hash("x", firstSelect.gameObject.transform.position.x - MOVE, "time", 0.5f));
					iTween.MoveTo(secondSelect.gameObject, iTween.Hash("x", secondSelect.gameObject.transform.position.x + MOVE, "time", 0.5f,
																	   "oncompletetarget", gameObject, "oncomplete", "endSwap"));
				
				
				}
				
			}
		}
	}
	
	private void endSwap()
	{
		// The tiles are snapped back to their own slots, and their ids are exchanged instead. The
		// board array never changes which object sits where.
		firstSelect.gameObject.transform.position = positions[firstSelect.row,firstSelect.col];
		secondSelect.gameObject.transform.position = positions[secondSelect.row,secondSelect.col];
		
		int temp = firstSelect.id;
		
		board[firstSelect.row,firstSelect.col].changeSprite(secondSelect.id);
		board[secondSelect.row,secondSelect.col].changeSprite(temp);
		
		firstSelect = null;
		secondSelect = null;
		deselectBoard();
		
		// Each swap is followed by a match check. Invalid swaps are not undone, and canClick stays
		// off until that check finds nothing.
		checkForMatches();
		
	}
	
	/// <summary>
	/// Gravity along increasing row index. Each empty slot pulls down the nearest non-empty id
	/// above it and leaves that cell empty. For example, a column of ids 0,0,3 becomes 3,0,0, and
	/// the two zeros are then refilled at random.
	/// </summary>
	private void moveDown()
	{
		for (int i = 0; i < COLS; ++i){
			for (int j = 0; j < ROWS; ++j){
				
				if(board[i,j].id == 0){
					
					//search on top
					int row = j;
					bool end = false;
					row++;
					for(;(!end && row < ROWS); ++row)
					{
						if(board[i,row].id != 0)
						{
							end = true;
							
							board[i,j].changeSprite(board[i,row].id);
							board[i,row].changeSprite(0);
						}
					}
					
				}
			}
		}
		
		for (int i = 0; i < COLS; ++i){
			for (int j = 0; j < ROWS; ++j){
				
				if(board[i,j].id == 0){
					
					int value = UnityEngine.Random.Range(1,7);
					board[i,j].changeSprite(value);
				}
			}
		}
		
		// New tiles may form new matches, so the cycle repeats through Update's delay until a
		// check finds none.
		checkForMatches();
		
	}
	
	private void checkForMatches()
	{
		canClick = false;
		
		ArrayList jewelToDestroy = new ArrayList();
		// `temp` holds the tiles of the current run. Once it reaches three, the whole run is
		// copied into jewelToDestroy, and Contains skips tiles already found in the other
		// direction. For example, a run of four adds three tiles and then the fourth.
		ArrayList temp = new ArrayList();
		
		//check collumns
		int pre = board[0,0].id;
		int count_equal = 0;
		for (int i = 0; i < COLS; ++i){
			count_equal = 0;
			temp.Clear();
			for (int j = 0; j < ROWS; ++j){
				if(pre == board[i,j].id)
					{
					temp.Add(board[i,j]);
					count_equal++;
					if(count_equal >= 3)
					{
						for(int a=0; a<temp.Count ; ++a)
						{
							if(!jewelToDestroy.Contains(temp[a]))
								jewelToDestroy.Add(temp[a]);
						}
					}										
				}
				else
				{
					count_equal = 1;
					pre = board[i,j].id;
					temp.Clear();
					temp.Add(board[i,j]);
				}
			}
		}
		
		//check rows
		pre = board[0,0].id;
		temp.Clear();
		count_equal = 0;
		for (int i = 0; i < ROWS; ++i){
			count_equal = 0;
			temp.Clear();
			for (int j = 0; j < COLS; ++j){
				if(pre == board[j,i].id)
					{
					temp.Add(board[j,i]);
					count_equal++;
					if(count_equal >= 3)
					{
						for(int a=0; a<temp.Count ; ++a)
						{
							if(!jewelToDestroy.Contains(temp[a]))
								jewelToDestroy.Add(temp[a]);
						}
					}										
				}
				else
				{
					count_equal = 1;
					pre = board[j,i].id;
					temp.Clear();
					temp.Add(board[j,i]);
				}
			}
		}
		
		//destroy animations
		
		for(int a=0; a<jewelToDestroy.Count ; ++a)
		{
			JewelScript js = (JewelScript)jewelToDestroy[a];
			// Each cleared tile fades to alpha 0 over 0.5 s. completeDissapear then marks it
			// empty.
			iTween.FadeTo(board[js.row,js.col].gameObject, iTween.Hash("alpha", 0, "time", 0.5f,
													   "oncompletetarget", gameObject, "oncomplete", "completeDissapear", "oncompleteparams", js));
		}
		
		// No match ends the cascade and is the only path that re-enables clicks after a swap.
		if(jewelToDestroy.Count == 0)
			canClick = true;
		
		else
		{
			
			audio.PlayOneShot(comboaudio);
			
			for(int a=0; a<jewelToDestroy.Count ; ++a)
			{
				JewelScript js = (JewelScript)jewelToDestroy[a];
				IncrementScore(js, a);
			}
			
			// Five or more cleared tiles in one check, counted after removing duplicates, ask the
			// battle for a bomb.
			if(jewelToDestroy.Count >= 5)
			{
				m_battle.createBomb();
			}
			
			// Falling is deferred to Update so the fade and the flying copies run first.
			m_downTiles = true;
			
		}
		
		
	
	}
	
	
	private void IncrementScore(JewelScript js, int _i)
	{
		m_actualScore[(js.id - 1)]++;
		GameObject go = hudObjects[(js.id - 1)];
		
		// Control points sit 3 units up-left of the start and down-right of the target. The flying
		// copy therefore curves on its way to the HUD counter. Both ends are moved 10 units toward
		// negative z.
		float offset = 3.0f;
		
		Vector3 ini = js.gameObject.transform.position;
		ini.z-=10;
		Vector3 mid = new Vector3(ini.x - offset, ini.y + offset, ini.z);
		
		Vector3 fin = go.transform.position;
		fin.z-=10;
		Vector3 mid2 = new Vector3(fin.x + offset, fin.y - offset, fin.z);
		
		GameObject to = (GameObject) GameObject.Instantiate(jewel,ini,Quaternion.identity);
		JewelScript jso = to.GetComponent<JewelScript>();
		
		// Only the copy for the first tile of a clear gets this board through setBoard.
		if(_i == 0)
			jso.setBoard(this);
		
		
		jso.changeSprite(js.id);
		
		jso.StartCatmullRomMovement(mid, ini, fin, mid2);
		
	}
	
	public void finishMove(int _id)
	{
		// The HUD counter grows 0.2 per cleared tile of that id and is capped at TOP_SCORE. For
		// example, 4 tiles give a scale of 0.8, and 9 tiles still give 1.2.
		float scale = Mathf.Min(m_actualScore[_id-1], TOP_SCORE)*0.2f;
		Vector3 sv = new Vector3(scale,scale,scale);
		
		iTween.ScaleTo(hudObjects[_id-1], iTween.Hash("scale", sv, "time", 0.5f,
														"oncompletetarget", gameObject, "oncomplete", "finishScale", "oncompleteparams", _id));
		
	}
	
	private void finishScale(int _id)
	{
		// When a counter has reached TOP_SCORE, it resets to 0 and its HUD object shrinks back to
		// nothing. The effect for that id is then applied, with sparks and a sound.
		if(m_actualScore[_id-1]>=TOP_SCORE)
			{
				//special effect
				m_actualScore[_id-1]=0;
				hudObjects[_id-1].transform.localScale = new Vector3(0,0,0);
				
				applyEffect(_id);
				Instantiate(sparks, hudObjects[_id-1].transform.position, Quaternion.identity);
				
				SoundController.Instance.playPower();
			
			}
	}
	
	/// <summary>
	/// _id is the jewel id (1 to 6) whose counter filled.
	/// </summary>
	private void applyEffect(int _id)
	{
		//1 - Special! More damage
		
		//2 - Special! Hit at least 2 times
		
		//3 - Special! +1 damage
		
		//4 - Special! +1 life
		
		//5 - Special! At least 3 life
		
		//6 - Special! -2 damage
		
		switch (_id)
		{
			case 1: 
					m_battle.moreMaxDamageAlways(true);
					break;
			
			case 2:
					m_battle.moreMinDamageAlways(true);
					break;
			
			case 3:
					// Id 3 raises both the minimum and maximum damage by one.
					m_battle.addMaxDamage(1);
					m_battle.addMinDamage(1);
					break;
			
			case 4:
					m_battle.addLife(1);
					break;
			
			case 5:
					m_battle.moreLifeAlways(true);
					break;
			
			case 6:
					m_battle.removeLife(2, 1);
					break;
			
			
		}
					
	}
	
	private void completeDissapear(JewelScript js)
	{
		js.changeSprite(0);
		// Alpha goes back to 1 so the slot is visible again when moveDown gives it a new id.
		js.gameObject.renderer.material.color = new Color(js.gameObject.renderer.material.color.r,
						      js.gameObject.renderer.material.color.g,
						      js.gameObject.renderer.material.color.b,1);
	}
	
	private void deselectBoard()
	{
		for (int i = 0; i < COLS; ++i){
			for (int j = 0; j < ROWS; ++j){
					board[i,j].select(false);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(m_downTiles)
		{
			m_downTime+=Time.deltaTime;
			
			// The timer only runs while a cascade is pending and resets after each fall. Every
			// refill therefore waits a full TIME_DOWN.
			if(m_downTime > TIME_DOWN)
			{
				m_downTime = 0.0f;
				m_downTiles = false;
				moveDown();
			}
			
		}
		
		checkMouse();
	
	}
	
	private void checkMouse()
	{
		if (Input.GetMouseButtonDown(0)) {
			// A zero-length 2D raycast acts as a point test under the cursor.
			RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        
	        if (hit.collider != null) {
				// Bomb clones are skipped here, and clicks on them do not touch the board
				// selection.
				if(hit.collider.gameObject.name == "bomb(Clone)")//not interacting bombs
					;
				else{
					if(!canClick)
						return;
				
	            	JewelScript jewel =  hit.collider.gameObject.GetComponent<JewelScript>();
					// Mouse-down selects the jewel under the cursor and remembers it for the
					// release test.
					selectJewel(jewel.col, jewel.row);
					m_lastJewel = jewel;
				}
			}
		}
		
		else if (Input.GetMouseButtonUp(0)) {
			RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        
	        if (hit.collider != null) {
				if(hit.collider.gameObject.name == "bomb(Clone)")//not interacting bombs
					;
				else{
					if(!canClick)
						return;
					
	            	JewelScript jewel =  hit.collider.gameObject.GetComponent<JewelScript>();
					
					// Releasing on the pressed jewel keeps it as the first pick, allowing
					// click-then-click play. Releasing on another jewel selects it as the second
					// pick, so a drag performs the swap.
					if(jewel == m_lastJewel)
						return;
				
					selectJewel(jewel.col, jewel.row);
					
					m_lastJewel = null;
				}
			}
		}
		
	}

}
