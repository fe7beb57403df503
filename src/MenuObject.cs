/*
 * Handles clicks and hover on one menu item. The GameObject's name picks the action. Hovering
 * tints the text's top colours and restores them on exit.
 */
using UnityEngine;

public class MenuObject : MonoBehaviour {

	public TypogenicText text;
	private Color m_fcolor;
	private Color m_fcolorRight;
    public Color scolor;
	private bool m_over;

	// Use this for initialization
	void Start () {
		if(text != null)
		{
			m_fcolor = text.ColorTopLeft;
			m_fcolorRight = text.ColorTopRight;
		}
	}

	void OnMouseDown(){
		// The collider is disabled so repeat clicks cannot queue more calls during the 0.5 s
		// delay.
		if (name == "menuOpt1") {
			SoundController.Instance.playClick();
			this.Invoke("gotoMain",0.5f);
			gameObject.GetComponent<Collider2D>().enabled = false;
		} else if (name == "menuOpt2") {
		}
		else if(name == "menuOpt3"){
			Application.Quit();
		}
		else if(name == "menuOpt4"){
			Application.LoadLevel("instructions");
		}else if(name == "menuOpt5"){
			Application.LoadLevel("credits");
		}else if(name == "menuOpt6"){
			Application.LoadLevel("start");
		}
		else{
			// Any unrecognised name is passed on as a difficulty string, so the object's name must
			// match an iTween path.
			MenuCOntroller.Instance.selectDifficulty(name);
		}
	}

	private void gotoMain(){
		MenuCOntroller.Instance.setMainMenu ();
	}

	void OnMouseOver(){
		if (text != null) {
			// OnMouseOver fires every frame, so m_over limits the hover sound to the first frame
			// until OnMouseExit clears it.
			if(!m_over){
				SoundController.Instance.playOver();
			}
			text.ColorTopLeft = scolor;
			text.ColorTopRight = scolor;
			m_over = true;
		}
	}

	void OnMouseExit(){
		if (text != null) {
			m_over = false;
			text.ColorTopLeft = m_fcolor;
			text.ColorTopRight = m_fcolorRight;
		}
	}
}
