/*
 * Starts an endless coroutine that swaps luz_1 and luz_2 every 0.2 scaled seconds, so the blinking
 * halts while timeScale is 0; luz_general is never touched.
 */
using UnityEngine;
using System.Collections;

public class parpadea_luces_atrezzo : MonoBehaviour {

	public GameObject luz_1;
	public GameObject luz_2;
	public GameObject luz_general;


	void Start () {
		anima_luces ();
	}

	void anima_luces(){
		StartCoroutine (parpadea ());

	}

	IEnumerator parpadea(){
		while (true) {
			luz_1.SetActive (true);
			luz_2.SetActive (false);

			yield return new WaitForSeconds (0.2f);

			luz_1.SetActive (false);
			luz_2.SetActive (true);

			yield return new WaitForSeconds (0.2f);
		}

	}

	// Update is called once per frame
	void Update () {
	
	}
}
