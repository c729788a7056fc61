using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuPrincipalController : MonoBehaviour {
	

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// controlado por la tecla del movil
		if (Input.GetKeyUp(KeyCode.Escape) ){

			// The back key returns to "Inicio" through UnityManager's LoadSceneMute.
			UnityManager.GetActiveUnityManager.LoadSceneMute("Inicio");
		}
		
	}

	public void OnNewGame(){
		SceneManager.LoadScene ("SeleccAmbulancia");
	}

	public void OnSettings(){
		SceneManager.LoadScene ("Ajustes");
	}

	public void OnControls(){
		SceneManager.LoadScene ("Controles");
	}
	
	

}
