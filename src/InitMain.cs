using UnityEngine;

public class InitMain : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Must run before setFirstMenu, which toggles the objects that setObjects re-finds in this
		// scene.
		MenuCOntroller.Instance.setObjects ();
		MenuCOntroller.Instance.setFirstMenu ();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
