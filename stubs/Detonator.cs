// Small replacement of the Detonator explosion component: Explode sets off its (blank) explosion,
// remembered so the screen can show it.
using UnityEngine;

public class Detonator : MonoBehaviour {
	public bool exploded;
	public void Explode() { exploded = true; }
}
