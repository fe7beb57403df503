/*
 * A singleton menu manager that survives scene loads. It stores the chosen difficulty as a string
 * plus the dif and timer values read by the opponent script. It shows or hides the first menu, the
 * main menu and the enemy buttons. Because the referenced scene objects are lost on reload, it
 * saves their names in Awake and re-finds them in setObjects.
 */
using UnityEngine;

public class MenuCOntroller : MonoBehaviour {

    private static MenuCOntroller instance = null;
    public string diffString;
	public GameObject[] firstMenuObjs;
	public GameObject[] mainMenuObjs;
	public GameObject[] enemyObjs;
	private bool m_selected;

    /// <summary>
    /// dif and timer are read by the opponent script; selectDifficulty overwrites them.
    /// </summary>
    public int dif = 2;
    public float timer = 4;

	public string[] sfirstMenuObjs;
	public string[] smainMenuObjs;
	public string[] senemyObjs;
	
	public static MenuCOntroller Instance {
		get {return instance;}
	}
	
	//make sure it is the unique instance in the game
	void Awake(){
		// A copy arriving with a reloaded scene destroys itself, so the first instance and its
		// saved names persist.
		if(instance != null && instance != this){
			Destroy(this.gameObject);
			return;
		}
        
        instance = this;
		sfirstMenuObjs = new string[firstMenuObjs.Length];
		for (int i=0; i<sfirstMenuObjs.Length; i++) {
			sfirstMenuObjs[i] = firstMenuObjs[i].name;
		}

		smainMenuObjs = new string[mainMenuObjs.Length];
		for (int i=0; i<smainMenuObjs.Length; i++) {
			smainMenuObjs[i] = mainMenuObjs[i].name;
		}

		senemyObjs = new string[enemyObjs.Length];
		for (int i=0; i<senemyObjs.Length; i++) {
			senemyObjs[i] = enemyObjs[i].name;
		}

		// Keeps this object across Application.LoadLevel calls, which is why the name arrays are
		// needed.
		DontDestroyOnLoad (this.gameObject);
	}

	public void setObjects(){
		for (int i=0; i<sfirstMenuObjs.Length; i++) {
			// GameObject.Find only returns active objects by name, so this must run while the menu
			// objects are active, before setFirstMenu hides any.
			firstMenuObjs[i] = GameObject.Find(sfirstMenuObjs[i]);
		}
		
		for (int i=0; i<smainMenuObjs.Length; i++) {
			mainMenuObjs[i] = GameObject.Find(smainMenuObjs[i]);
		}

		for (int i=0; i<senemyObjs.Length; i++) {
			enemyObjs[i] = GameObject.Find(senemyObjs[i]);
		}
	}

	public void selectDifficulty(string difficulty){
		// Ignores further picks while a tween is in flight. setMainMenu clears the flag.
		if (m_selected) {
			return;
		}
		
		SoundController.Instance.playSelect ();
		m_selected = true;
		// Moves the first main-menu object along the iTween path named after the difficulty over
		// 1.5 s. It then calls loadGame by name, which is why a private method works.
		iTween.MoveTo(mainMenuObjs[0],iTween.Hash("path",iTweenPath.GetPath(difficulty),"time",1.5f,"oncompletetarget",gameObject,"oncomplete","loadGame"));
        diffString = difficulty;

        // easy gives dif 3 with 4 s, medium gives 3 with 3 s, and hard gives 2 with 2.5 s. An
        // unknown string keeps the previous values.
        if (difficulty == "easy")
        {
            dif = 3;
            timer = 4;
        }
        else if (difficulty == "medium")
        {
            dif = 3;
            timer = 3;
        }
        else if (difficulty == "hard")
        {
            dif = 2;
            timer = 2.5f;
        }
	}

    private void loadGame()
    {
        SoundController.Instance.playMusic2();
        Application.LoadLevel("game");
    }

	public void setMainMenu(){
		m_selected = false;
		for (int i=0; i<firstMenuObjs.Length; i++) {
			firstMenuObjs[i].SetActive(false);
		}
		for (int i=0; i<mainMenuObjs.Length; i++) {
			mainMenuObjs[i].SetActive(true);
		}
		
		for (int i=0; i<enemyObjs.Length; i++) {
            // Enemy 0 is always shown. Enemy i appears only when PlayerPrefs holds 1 under enemy
            // i-1's object name. Enemies that fail this check are not hidden here.
            if (i > 0 && PlayerPrefs.GetInt(enemyObjs[i - 1].name, 0) == 1)
            {
				enemyObjs[i].SetActive(true);
			}
			else if( i == 0 ){
				enemyObjs[i].SetActive(true);
			}
		}
	}


	public void setFirstMenu(){
		SoundController.Instance.playMusic1 ();
		for (int i=0; i<firstMenuObjs.Length; i++) {
			firstMenuObjs[i].SetActive(true);
		}
		for (int i=0; i<mainMenuObjs.Length; i++) {
			mainMenuObjs[i].SetActive(false);
		}
		for (int i=0; i<enemyObjs.Length; i++) {
			enemyObjs[i].SetActive(false);
		}
	}

}
